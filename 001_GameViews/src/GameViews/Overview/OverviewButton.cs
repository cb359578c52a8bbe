/*
 * Toggles the overview screen when clicked. It plays the UI click sound if a game exists, then
 * asks the game controller to hide the overview if it is shown, or otherwise to show it in share
 * mode. Awake gives the show/hide base class this object's Animator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Overview {
    public class OverviewButton : ShowHideViewUsingAnimatorBase {
        private static IOverviewView overviewView { get { return Static.overviewView; } }
        private static Game.IGame game { get { return GameData.Static.game; } }
        private static Game.GameController gameController { get { return game != null ? game.gameController : null; } }

        public void OnClicked () {
            Utils.Log("Overview Clicked");
            if(GameData.Static.game != null){
                GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX();
            }
            if(overviewView.isShown) {
                gameController.HideOverview();
            }
            else {
                gameController.ShowOverviewInShareMode(); 
            }
        }

        private void Awake() {
            showHideAnimator = GetComponent<Animator>();
        }
    }
}
