/*
 * A show/hide clock panel that exposes money, clock and mutable clock through serialized container
 * fields. It finds its animator under "Clock Canvas/Clock", optionally shows itself on Start, and
 * on each view update enables its button only when the player can skip an hour.
 */
using UnityEngine;
using GameData;
using UnityEngine.UI;
using Game.Player;

namespace GameViews
{
public class ClockView : ShowHideViewUsingAnimatorBase
{
	/// <summary>
	/// Each property below reads or writes the container's Result, so the container field must be
	/// assigned before use.
	/// </summary>
	[SerializeField]
	public IMoneyContainer _money;
	public IMoney money
	{
		get { return _money.Result; }
		set { _money.Result = value; }
	}
	[SerializeField]
	public IClockContainer _clock;
	public IClock clock
	{
		get { return _clock.Result; }
		set { _clock.Result = value; }
	}
	[SerializeField]
	public IMutableClockContainer _mutableClock;
	public IMutableClock mutableClock
	{
		get { return _mutableClock.Result; }
		set { _mutableClock.Result = value; }
	}

	public bool autoShowOnStartup = false;

	public Button button;

	void Awake()
	{
		GameObject clockCanvas = gameObject.FindChildWithName ("Clock Canvas");
		GameObject clock = clockCanvas.FindChildWithName ("Clock");
		this.showHideAnimator = clock.GetComponent<Animator>();
	}

	void Start()
	{
		if(autoShowOnStartup && !this.isShown) isShown = true;
	}


	static Game.Player.IPlayer player
	{
		get { return GameData.Static.player; }
	}
	protected override void OnViewUpdate ()
	{
		// With no player, the button keeps whatever interactable state it last had.
		if (player != null)
		{
			button.interactable = player.canSkipHour;
		}
		base.OnViewUpdate ();
	}
}

}
