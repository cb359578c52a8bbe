/*
 * An animator-driven show/hide view that keeps updating while hidden.
 */
using UnityEngine;

using GameViews;

public class TimeFastForwardShowHideController : ShowHideViewUsingAnimatorBase
{
	void Awake()
	{
		this.updateWhenHidden = true;
		this.showHideAnimator = this.GetComponent<Animator>();
	}
}
