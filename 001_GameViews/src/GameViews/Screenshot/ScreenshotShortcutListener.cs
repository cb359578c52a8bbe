/*
 * Lets the player take a screenshot from the keyboard by checking a configurable list of keys
 * every frame, F2 by default, and triggering the shared screenshot view.
 */
using UnityEngine;
using GameData;

namespace GameViews.Screenshot
{
	public class ScreenshotShortcutListener : MonoBehaviour
	{
		public KeyCode[] keycodes = new KeyCode[] {KeyCode.F2};

		private void Update() {
			if (keycodes.IsNullOrEmpty ()) return;

			// The loop breaks after the first matching key, so pressing several listed keys in the
			// same frame still takes only one screenshot.
			foreach (KeyCode key in keycodes) {
				if (Input.GetKeyDown (key)) {
					screenshotView.TakeScreenshotAndDisplay ();
					break;
				}
			}
		}

		private static IScreenshotView screenshotView {
			get {
				return Static.screenshotView;
			}
		}
	}
}
