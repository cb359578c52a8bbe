/*
 * Base for story elements that fade in over simpleFadeDuration seconds from a start moment stored
 * as an absolute Time.time. Update passes the start, the end and the current time to
 * MathX.Normalize, clamps the result to 0–1 and writes it as alpha. Alpha goes to a CanvasGroup on
 * the object if there is one, and otherwise to the alpha of the colour, held on textComponent or
 * in _color.
 */
using UnityEngine;

using UnityEngine.UI;

namespace GameViews.Story {
	public class StoryViewElement : MonoBehaviour {

		public float simpleFadeDuration;
		
		private float _fadeStartTimeAbsolute = 0;
		
		public virtual Color color {
			get {
				if (textComponent) {
					return textComponent.color;
				}
				return _color;
			}
			set {
				if (textComponent) {
					textComponent.color = value;
				} else {
					_color = value;
				}
			}
		}

		public Text textComponent { get; set; }
		
		public virtual float alpha {
			get {
				if (_optionalCanvasGroup) {
					return _optionalCanvasGroup.alpha;
				}
				
				return color.a;
			}
			set {
				if (_optionalCanvasGroup) {
					_optionalCanvasGroup.alpha = value;
				} else {
					color = color.SetAlpha (value);
				}
			}
		}
		
		public virtual float fadeStartTime {
			get {
				// Expressed relative to now: setting 2 starts the fade two seconds from now, and
				// reading it afterwards goes negative once that moment has passed.
				return _fadeStartTimeAbsolute - Time.time;
			}
			set {
				_fadeStartTimeAbsolute = Time.time + value;
			}
		}

		public virtual float fadeCompleteTime  {
			get {
				// This is the number of seconds until the fade ends.
				return (_fadeStartTimeAbsolute + simpleFadeDuration) - Time.time;
			}
		}

		public Color _color = Color.white;

		private CanvasGroup _optionalCanvasGroup;
		
		protected virtual void Awake () {
			_optionalCanvasGroup = GetComponent<CanvasGroup> ();
		}
		
		protected virtual void Update () {
			var alpha = MathX.Normalize (_fadeStartTimeAbsolute, _fadeStartTimeAbsolute + simpleFadeDuration, Time.time);
			alpha = Mathf.Clamp01 (alpha);
			
			// Alpha is only written when the value has changed.
			if (alpha != this.alpha) {
				this.alpha = alpha;
			}
		}
	}
}
