/*
 * Drives a camera control panel whose three buttons have their interactable state refreshed on
 * every view update, and turns zoom button input into "Zoom" events carrying a signed amount. A
 * press records the unscaled time. A release within maxHoldTimeForClick raises one fixed step of
 * zoomClickOffset, while each update during a hold raises a step scaled by hold speed and frame
 * time. Zoom in and focus-on-player are allowed only while the globe camera has no target object.
 * Any change of shown state clears both pending presses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.CameraControls
{
public class CameraControlsView : ShowHideViewUsingAnimatorBase, ICameraControlsView
{
	/// <summary>
	/// float.MinValue means no press is in progress; isZoomInHeld and isZoomOutHeld compare against
	/// it.
	/// </summary>
	const float kInvalidZoomButtonPressedTime = float.MinValue;

	Button zoomInButton;
	Button zoomOutButton;
	Button focusOnPlayerButton;

	public float zoomClickOffset = 1f;
	public float initialHeldZoomSpeed = 1f;
	public float finalHeldZoomSpeed = 5f;
	public float buttonFadeSpeed = 1f;
	/// <summary>
	/// A release this many seconds or less after the press also adds one click step, on top of the
	/// held steps already raised during that short press.
	/// </summary>
	public float maxHoldTimeForClick = 0.2f;

	/// <summary>
	/// Unscaled time at which the current press began, or the sentinel when the button is not held.
	/// </summary>
	float _zoomInPressedTime = kInvalidZoomButtonPressedTime;
	float _zoomOutPressedTime = kInvalidZoomButtonPressedTime;

	static Game.GlobeControls globeControls
	{
		get { return (GameData.Static.game != null) ? GameData.Static.game.globeControls : null; }
	}

	public bool resetSpeedOnFullyShown
	{
		get; set;
	}
	void Awake()
	{
		GameObject cameraControlsCanvas = gameObject.FindChildWithName ("CameraControlsViewCanvas");
		GameObject cameraControlsViewObj = cameraControlsCanvas.FindChildWithName ("CameraControlsView");
		this.showHideAnimator = cameraControlsViewObj.GetComponent<Animator>();
		GameObject cameraControlsPanelContainer = cameraControlsViewObj.FindChildWithName ("CameraControlsPanelContainer");
		GameObject cameraControlsPanel = cameraControlsPanelContainer.FindChildWithName ("CameraControlsPanel");
		this.zoomInButton = cameraControlsPanel.FindChildWithName ("Zoom In Button").GetComponent<Button>();
		this.zoomOutButton = cameraControlsPanel.FindChildWithName ("Zoom Out Button").GetComponent<Button>();
		this.focusOnPlayerButton = cameraControlsPanel.FindChildWithName ("Focus On Player Button").GetComponent<Button>();
	}

	bool isZoomInHeld
	{
		get { return _zoomInPressedTime != kInvalidZoomButtonPressedTime; }
	}
	public void ZoomInPressed()
	{
		if (canZoomIn)
		{
			_zoomInPressedTime = Time.unscaledTime;
		}
	}
	/// <summary>
	/// If the press was not recorded, the elapsed time measured from float.MinValue is huge, so no
	/// click fires. The press time is reset even when canZoomIn is false, so a hold cannot outlive
	/// a change of camera target.
	/// </summary>
	public void ZoomInReleased()
	{
		if (canZoomIn)
		{
			float pressedTime = Time.unscaledTime - _zoomInPressedTime;
			if (pressedTime <= maxHoldTimeForClick)
			{
				DynamicEvent.Raise("Zoom", new System.Collections.Generic.Dictionary<string, object>{{"zoom", zoomClickOffset}});
			}
		}
		_zoomInPressedTime = kInvalidZoomButtonPressedTime;
	}

	bool isZoomOutHeld
	{
		get { return _zoomOutPressedTime != kInvalidZoomButtonPressedTime; }
	}
	public void ZoomOutPressed()
	{
		if (canZoomOut)
		{
			_zoomOutPressedTime = Time.unscaledTime;
		}
	}
	public void ZoomOutReleased()
	{
		if (canZoomOut)
		{
			float pressedTime = Time.unscaledTime - _zoomOutPressedTime;
			if (pressedTime <= maxHoldTimeForClick)
			{
				DynamicEvent.Raise("Zoom", new System.Collections.Generic.Dictionary<string, object>{{"zoom", -zoomClickOffset}});
			}
		}
		_zoomOutPressedTime = kInvalidZoomButtonPressedTime;
	}
	
	public void FocusOnPlayer()
	{
		if (canFocusOnPlayer)
		{
			globeControls.FocusOnPlayer();
		}
	}

	/// <summary>
	/// Zoom in shares the focus rule, so both turn off together when the camera has a target.
	/// </summary>
	bool canZoomIn
	{
		get { return canFocusOnPlayer; }
	}
	bool canZoomOut
	{
		get { return true; }
	}
	bool canFocusOnPlayer
	{
		// For When in Globe Journey Camera
		get { return globeCameraControls.targetObject == null; }
	}
	
	/// <summary>
	/// Example of a held step: at 0.5 s of hold with speeds 1 and 5, PressedTimeToZoomSpeed gives
	/// 3, and at about 0.0167 s per frame the event carries about 0.05. Zoom out sends the negated
	/// value.
	/// </summary>
	protected override void OnViewUpdate ()
	{
		zoomInButton.interactable = canZoomIn;
		zoomOutButton.interactable = canZoomOut;
		focusOnPlayerButton.interactable = canFocusOnPlayer;

		if (isZoomInHeld)
		{
			float zoomSpeed = PressedTimeToZoomSpeed(_zoomInPressedTime);
			DynamicEvent.Raise("Zoom", new System.Collections.Generic.Dictionary<string, object>{{"zoom", zoomSpeed * Time.unscaledDeltaTime}});
		}
		if (isZoomOutHeld)
		{
			float zoomSpeed = PressedTimeToZoomSpeed(_zoomOutPressedTime);
			DynamicEvent.Raise("Zoom", new System.Collections.Generic.Dictionary<string, object>{{"zoom", -zoomSpeed * Time.unscaledDeltaTime}});
		}
	}
	
	/// <summary>
	/// Mathf.Lerp clamps its factor to 0..1, so the speed ramps from initial to final over the
	/// first second of a hold and then stays at final. Max keeps the factor from going negative.
	/// </summary>
	float PressedTimeToZoomSpeed(float pressedTime)
	{
		float holdTime = Mathf.Max(Time.unscaledTime - pressedTime, 0f);
		return Mathf.Lerp(initialHeldZoomSpeed, finalHeldZoomSpeed, holdTime);
	}
	
	/// <summary>
	/// Clearing both presses here stops a hold whose release is missed while the view hides from
	/// zooming on when it reappears.
	/// </summary>
	protected override void OnShownValueChanged()
	{
		base.OnShownValueChanged();
		
		_zoomInPressedTime  = kInvalidZoomButtonPressedTime;
		_zoomOutPressedTime = kInvalidZoomButtonPressedTime;
	}

	/// <summary>
	/// When flagged, the animator speed is set back to 1 once, before the base handling runs, and
	/// then the flag is cleared.
	/// </summary>
	protected override void OnFullyShownBegin()
	{
		if (resetSpeedOnFullyShown)
		{
			speed = 1f;
			resetSpeedOnFullyShown = false;
		}
		base.OnFullyShownBegin();
	}
	static Game.IGame game
	{
		get { return GameData.Static.game; }
	}
	static Game.GlobeCameraControls globeCameraControls
	{
		get { return game != null ? game.globeCameraControls : null; }
	}

	#region ICameraControlsView implementation
	/// <summary>
	/// Explicit interface member that forwards to the inherited speed.
	/// </summary>
	float IShowHideViewUsingAnimatorBase.speed
	{
		get { return this.speed; }
		set { this.speed = value; }
	}
	#endregion
}
}
