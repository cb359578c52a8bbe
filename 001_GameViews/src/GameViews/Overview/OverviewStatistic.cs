/*
 * Represents one statistic entry on the overview, animated by the show/hide base class. A flag is
 * set when the fully-shown phase begins and cleared when it ends, so clicks reach the owning
 * OverviewView only during that phase. The GameObject destroys itself as soon as hiding begins.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Overview {
    public class OverviewStatistic : ShowHideViewUsingAnimatorBase {
        public OverviewView overviewView;
        public Text text;
        public bool fullyShown;

        public void Awake() {
            showHideAnimator = GetComponent<Animator>();
            text = GetComponentInChildren<Text>();
        }

        protected override void OnFullyHiddenBegin() {
            base.OnFullyHiddenBegin();
            Destroy(gameObject);
        }

        protected override void OnFullyShownBegin() {
            fullyShown = true;
            base.OnFullyShownBegin();
        }

        protected override void OnFullyShownEnd() {
            fullyShown = false;
            base.OnFullyShownEnd();
        }

        public void OnClicked() {
            if(fullyShown) {
                overviewView.ClickedOverviewStatistic(this);
            }
        }
    }
}
