/*
 * Draws one on-screen marker for a ghost group. The marker is an icon pushed out from the group's
 * projected globe position and joined back to it by a short stalk, showing the transport icon, the
 * member count and a colour for local, saved-offline or other players. Each frame it reprojects
 * the position, refreshes the icon and fades a CanvasGroup toward visible or hidden. ghostGroup
 * and earthTransform must be assigned before Start, since Start and every Update read them.
 */
using System.Collections.Generic;
using GameData;
using GameData.Multiplayer;
using GameResources;
using GameResources.MapData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GameViews.Globe.Impl
{
	public class GhostView : MonoBehaviour
	{
		public float maxGhostDrawDistance = 30f;
		public IGhostGroup ghostGroup;
		public Transform earthTransform;

		public Color localNormalColor;
		public Color localSelectedColor;

		public Color savedNormalColor;
		public Color savedSelectedColor;

		public Color otherNormalColor;
		public Color otherSelectedColor;
		
		public void ShowImmediately()
		{
			_canvasGroup.alpha = targetOpacity;
		}

		#region Unity Lifecycle
		void Awake()
		{
			_lineRenderer = gameObject.FindChildWithName("StalkLine").GetComponent<LineRendererUI>();
			_mainIconObj = gameObject.FindChildWithName("MainIcon");
			_iconAnimator = _mainIconObj.GetComponent<Animator>();
			_backgroundImage = _mainIconObj.FindChildWithName("Background").GetComponent<Image>();
			_transportIconImage = _mainIconObj.FindChildWithName("TransportIcon").GetComponent<Image>();
			_numPlayersText = _mainIconObj.FindChildWithName("NumPlayersText").GetComponent<Text>();
			_canvasGroup = GetComponent<CanvasGroup>();
			// Starts invisible so a new marker fades in unless ShowImmediately is called.
			_canvasGroup.alpha = 0f;
			GameObject buttonObj = gameObject.FindChildWithName("Button");
			_button = buttonObj.GetComponent<Button>();
			_rectTransform = (RectTransform)transform;
		}

		private static readonly int animatorHasMultiplePlayersNameHash = Animator.StringToHash("hasMultiplePlayers");

		void Start()
		{
			CalculateColors();
			// Set only once here, so the animator does not follow later changes to numGhosts.
			_iconAnimator.SetBool(animatorHasMultiplePlayersNameHash, ghostGroup.numGhosts > 1);
			UpdatePositions();
		}

		void Update()
		{
			// Later siblings draw over earlier ones in Unity UI, so this keeps the marker above
			// siblings added after it.
			transform.SetAsLastSibling();
			
			// UpdatePositions refreshes the sprite before UpdateOpacity reads it through
			// shouldRender, so a marker whose group has no transport icon is hidden on the same
			// frame.
			UpdatePositions();
			UpdateOpacity();
		}
		#endregion

		#region Positions
		private Vector3 _prevIconUIDirection = Vector3.zero;

		void UpdatePositions()
		{
			var ghostPos2D = ghostUIPos;
			var dir2D = (Vector2)iconUIDirection;

			// The pivot is placed on the ghost, then moved 45 local units along the screen
			// direction. The stalk runs from 15 units behind the icon back to the ghost point 45
			// units away.
			_rectTransform.position = ghostPos2D;
			var iconPos2D = _rectTransform.localPosition;
			iconPos2D += 45f * (Vector3)dir2D;
			_rectTransform.localPosition = iconPos2D;

			var rect = _rectTransform.rect;
			_lineRenderer.points[0] = rect.PointToNormalized(-15f * dir2D);
			_lineRenderer.points[1] = rect.PointToNormalized(-45f * dir2D);

			UpdateIconContents();
		}

		void UpdateIconContents()
		{
			_transportIconImage.sprite = ghostGroup.transportImageAtCurrentTime;
			if (_transportIconImage.sprite != null)
			{
				_transportIconImage.color = Color.white;
			}
			else
			{
				_transportIconImage.color = Color.clear;
			}

			_numPlayersText.text = "x" + ghostGroup.numGhosts;

			_backgroundImage.color = isSelected ? _selectedColor : _normalColor;
		}

		private const float kFadeSpeed = 4f;

		void UpdateOpacity()
		{
			// The step is 4 times the unscaled frame time, so fading continues while game time is
			// paused; at 60 fps each frame moves alpha by about 0.067.
			_canvasGroup.alpha = _canvasGroup.alpha.MoveTowards(targetOpacity, kFadeSpeed * Time.unscaledDeltaTime);
			bool shouldShowIcon = _canvasGroup.alpha > 0f;
			if (_transportIconImage.gameObject.activeSelf != shouldShowIcon)
			{
			_transportIconImage.gameObject.SetActive(shouldShowIcon);
			}
			// A fully transparent marker takes no clicks.
			_button.enabled = _canvasGroup.alpha > 0f;
		}

		Vector3 iconUIDirection 
		{ 
			get
			{
				var ghostCoordsAtTime = ghostGroup.coordinatesAtCurrentTime;
				var ghostLocalPos = GlobeMaths.CoordinatesToWorld(ghostCoordsAtTime);
				// Projecting a point 1% further from the globe's local origin gives the on-screen
				// direction pointing away from the surface, which is where the icon is pushed.
				var ghostLocalPosAbove = ghostLocalPos * 1.01f;
				var ghostWorldPos = earthTransform.TransformPoint(ghostLocalPos);
				var ghostWorldPosAbove = earthTransform.TransformPoint(ghostLocalPosAbove);

				var ghostUIPos = globeView.WorldPositionToUIPosition(ghostWorldPos);
				ghostUIPos.z = 0f;
				var ghostUIPosAbove = globeView.WorldPositionToUIPosition(ghostWorldPosAbove);

				Vector3 ghostUIDir = ghostUIPosAbove - ghostUIPos;
				ghostUIDir.z = 0f;

				// When the ghost is seen almost head-on, the projected direction shrinks below
				// 0.001 squared length, so the last good direction is reused instead. This getter
				// therefore stores state as a side effect.
				if (ghostUIDir.sqrMagnitude < .001f && _prevIconUIDirection != Vector3.zero)
				{
					ghostUIDir = _prevIconUIDirection;
				}
				else
				{
					ghostUIDir.Normalize();
					_prevIconUIDirection = ghostUIDir;
				}

				return ghostUIDir;
			}
		}
		
		Vector3 ghostUIPos
		{
			get
			{
				var ghostCoordsAtTime = ghostGroup.coordinatesAtCurrentTime;
				var ghostLocalPos = GlobeMaths.CoordinatesToWorld(ghostCoordsAtTime);
				var ghostWorldPos = earthTransform.TransformPoint(ghostLocalPos);
				var ghostUIPos = globeView.WorldPositionToUIPosition(ghostWorldPos);

				return ghostUIPos;
			}
		}
		#endregion

		#region Misc Stuffs
		float targetOpacity 
		{
			get
			{
				return shouldRender ? 1f : 0f;
			}
		}

		bool shouldRender 
		{ 
			get
			{
				// Returns false before the first icon refresh or while ghosts are switched off;
				// otherwise every check below must pass.
				if (_transportIconImage.sprite != null && globeView.showMultiplayerGhosts)
				{
					var ghostCoordsAtTime = ghostGroup.coordinatesAtCurrentTime;
					var ghostLocalPos = GlobeMaths.CoordinatesToWorld(ghostCoordsAtTime);
					var ghostLocalNormal = earthTransform.TransformDirection(ghostLocalPos);
					var ghostWorldPos = earthTransform.TransformPoint(ghostLocalPos);

					var cameraTransform = Camera.main.transform;
					var cameraWorldPos = cameraTransform.position;
					var cameraForwardNormal = cameraTransform.forward;
					// Positive only when the ghost lies in front of the camera plane.
					bool isFrontFacingEarth = Vector3.Dot(ghostWorldPos - cameraWorldPos, cameraForwardNormal) > 0f;

					bool shouldRenderFromNormal = globeView.ShouldShowOverlayWithEarthNormal(ghostLocalNormal);
					// Compares squared lengths; with the default 30 the limit is 900.
					bool shouldRenderDist = (cameraWorldPos - ghostWorldPos).sqrMagnitude <= maxGhostDrawDistance.Square();
					bool isZoomedMode = GameData.Static.game.globeCameraControls.mode == Game.GlobeCameraControls.Mode.Zoomed;

					return globeView.showMultiplayerLayer && isFrontFacingEarth && shouldRenderFromNormal && !isZoomedMode && !GameData.Static.game.epilogueActive && shouldRenderDist;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Compares by reference with the group object, which is why GhostGrouping reuses group
		/// instances whose membership is unchanged.
		/// </summary>
		public bool isSelected { get { return multiplayerManager.selectedGhostGroup == ghostGroup; } }

		public void OnClick()
		{
			Utils.Log("Ghost Icon Clicked:" + ghostDebugInfoString);
			DynamicEvent.Raise("GlobeMultiplayerPlayerClickedOnGhostView");
			// Selection is stored on the multiplayer manager, and each GhostView reads it back
			// through isSelected on its next update to pick its background colour.
			multiplayerManager.selectedGhostGroup = ghostGroup;
			if (GameData.Static.game != null)
			{
				GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX();
			}
		}

		void CalculateColors()
		{
			// The local player outranks saved-offline, so a group holding both uses the local
			// colours.
			if (ghostGroup.hasLocalPlayer)
			{
				_normalColor = localNormalColor;
				_selectedColor = localSelectedColor;
			}
			else if (ghostGroup.hasSavedOffline)
			{
				_normalColor = savedNormalColor;
				_selectedColor = savedSelectedColor;
			}
			else
			{
				_normalColor = otherNormalColor;
				_selectedColor = otherSelectedColor;
			}
		}
		#endregion

		#region Debug
		string ghostDebugInfoString
		{
			get
			{
				// A null group or null members are written as placeholders, since this string only
				// feeds the click log.
				if (ghostGroup != null)
				{
					var parseNames = new List<string>();
					foreach (var g in ghostGroup.ghosts)
					{
						if (g != null)
						{
							parseNames.Add(g.parsePlaythroughId);
						}
						else
						{
							parseNames.Add("null");
						}
					}
					return "Ghost group contains: " + string.Join(", ", parseNames.ToArray());
				}
				return "No group";
			}
		}
		#endregion

		#region Private Fields
		private Color _normalColor;
		private Color _selectedColor;

		private LineRendererUI _lineRenderer;
		private Image _backgroundImage;
		private Image _transportIconImage;
		private Text _numPlayersText;
		private GameObject _mainIconObj;
		private Animator _iconAnimator;
		private RectTransform _rectTransform;

		private CanvasGroup _canvasGroup;

		// Input
		private Button _button;
		#endregion

		#region Dependency Getters
		static IGlobeView globeView { get { return Static.globeView; } }
		static IMultiplayerManager multiplayerManager { get { return globeView != null ? globeView.multiplayerManager : null; } }
		#endregion
	}
}
