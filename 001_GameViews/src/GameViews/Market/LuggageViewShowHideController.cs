/*
 * Gives the base show/hide logic the Animator on this GameObject.
 */
using UnityEngine;

namespace GameViews.Market
{
    public class LuggageViewShowHideController : ShowHideViewUsingAnimatorBase {

        void Awake()
        {
            showHideAnimator = GetComponent<Animator>();
        }

    }
}
