/*
 * Shows and hides a screenshot button through its animator, and asks the shared screenshot view to
 * capture and display a screenshot when the button is clicked.
 */
using Game;
using GameData;
using UnityEngine;

namespace GameViews.Screenshot
{
	public class ScreenshotButton : ShowHideViewUsingAnimatorBase
	{
		void Awake ()
		{
			showHideAnimator = GetComponent<Animator>();
		}

		public void OnClicked ()
		{
			Utils.Log ("Screenshot Clicked");
			screenshotView.TakeScreenshotAndDisplay ();
		}

		private static IScreenshotView screenshotView {
			get {
				return Static.screenshotView;
			}
		}

		private static IGame game {
			get {
				return GameData.Static.game;
			}
		}

		private static GameController gameController {
			get {
				return game != null ? game.gameController : null;
			}
		}
	}
}
