using UnityEngine;
using GameResources;

namespace GameViews.FadeOutView
{
	/// <summary>
	/// Handles all the state and animation transitions for when we want to interpret a "exit the world" command in game.
	/// </summary>
	public class FadeOutView : ShowHideViewUsingAnimatorBase
	 {
		/// <summary>
		/// Finds the animator by the child names "Canvas" and "FadeOutView". Renaming either one
		/// breaks the lookup.
		/// </summary>
		void Awake()
		{
			var canvas = gameObject.FindChildWithName("Canvas");
			showHideAnimator = canvas.FindChildWithName("FadeOutView").GetComponent<Animator>();
		}
	 }
}
