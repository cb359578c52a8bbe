/*
 * Toggles the settings view from a cog button: it plays a click sound when a game exists, then
 * asks the game controller to hide the view if it is shown or show it if it is not.
 */
using Game;
using GameData;
using UnityEngine;

namespace GameViews.Settings
{
	public class SettingsCog : ShowHideViewUsingAnimatorBase
	{
		void Awake ()
		{
			showHideAnimator = GetComponent<Animator>();
		}

		public void OnClicked ()
		{
			Utils.Log ("Settings Cog Clicked");
			if (game != null)
			{
				game.gameAudio.sfxController.PlayUIClickSFX();
			}
			
			// Without a game controller, the click does nothing beyond the sound.
			if (gameController == null) {
				return;
			}
			if (settingsView.isShown) {
				gameController.HideSettingsView();
			} else {
				gameController.ShowSettingsView();
			}
		}

		private static ISettingsView settingsView {
			get {
				return Static.settingsView;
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
