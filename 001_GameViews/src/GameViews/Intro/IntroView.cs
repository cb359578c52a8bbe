using UnityEngine;

namespace GameViews.Intro
{
	/// <summary>
	/// The intro over the spinning globe of a new trip; the game controller shows it, then hides
	/// it to begin the trip.
	/// </summary>
	public class IntroView : ShowHideViewUsingAnimatorBase, IIntroView
	{
		private void Awake()
		{
			showHideAnimator = GetComponent<Animator>();
		}
	}
}
