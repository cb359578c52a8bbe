/*
 * Writes the current game's save description into a sibling Text component when Refresh is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace GameViews.Settings
{
	public class LastSavedTimeText : MonoBehaviour{
		Text text;

		static IGame game { get { return GameData.Static.game;} }

		void Awake ()
		{
			text = GetComponent<Text> ();
		}

		public void Refresh() {
			// Without a game, the label keeps its previous text.
			if (game!=null) {
				text.text = "Last saved: "+game.GetSettingsMenuSaveDescription ();
			}
		}
	}
}
