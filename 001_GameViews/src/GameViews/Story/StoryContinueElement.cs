/*
 * A continue button that fades like any StoryViewElement and tints its child Image through a
 * ColorTween, using the ColorBlock of the light or dark skin. A click, or Space, Enter, Return or
 * a number key, calls StoryViewContents.OnContinueSelected and plays a click sound when a game
 * exists. The pointer hooks tween toward the highlighted, normal or pressed colour in 0.1 seconds.
 */
using UnityEngine;

using UnityEngine.UI;

namespace GameViews.Story {
	public class StoryContinueElement : StoryViewElement {

		[HideInInspector]
		public StoryViewContents storyViewContents;

		public float additionalDelay = 0f;

		private bool _useDarkSkin = false;
		public bool useDarkSkin {
			get {
				return _useDarkSkin;
			}
			set {
				_useDarkSkin = value;
				// Needs Awake to have run, because it writes to _button and colorTween; the tween
				// snaps to the skin's normal colour.
				if (useDarkSkin) {
					_button.colors = darkColors;
				} else {
					_button.colors = lightColors;
				}
				colorTween.currentValue = colors.normalColor;
			}
		}

		[Header("Light Colors")]
		public ColorBlock lightColors;
		[Header("Dark Colors")]
		public ColorBlock darkColors;

		private ColorBlock colors {
			get {
				return useDarkSkin ? darkColors : lightColors;
			}
		}

		public ColorTween colorTween;
		
		private Image image;
		private Button _button;
		
		public void OnClicked ()
		{
			Utils.Log ("StoryView continue clicked");
			
			storyViewContents.OnContinueSelected ();
			
			if (GameData.Static.game != null) {
				GameData.Static.game.gameAudio.sfxController.PlayUIClickSFX ();
			}
		}

		protected override void Awake () {
			base.Awake ();
			
			image = GetComponentInChildren<Image> ();
			_button = GetComponent<Button> ();
			colorTween = new ColorTween ();
		}

		protected override void Update () {	
			colorTween.Loop ();
			
			// The tweened colour is pushed to the image every frame, which overrides any colours
			// the Button applies.
			image.color = colorTween.currentValue;
			
			
			// Any result from InputX.GetNumberKey other than -1 counts as a number key press.
			if (Input.GetKeyDown (KeyCode.Space) ||
				Input.GetKeyDown (KeyCode.KeypadEnter) ||
				Input.GetKeyDown (KeyCode.Return) ||
				InputX.GetNumberKey () != -1)	{
					OnClicked ();
				}
			
			
			// Runs the base fade after the input check.
			base.Update ();
		}

		public void OnEnter () {
			colorTween.Tween (colors.highlightedColor, 0.1f);
		}
		
		public void OnExit () {
			colorTween.Tween (colors.normalColor, 0.1f);
		}
		
		public void OnDown () {
			colorTween.Tween (colors.pressedColor, 0.1f);
		}
		
		public void OnUp () {
			colorTween.Tween (colors.highlightedColor, 0.1f);
		}
	}
}
