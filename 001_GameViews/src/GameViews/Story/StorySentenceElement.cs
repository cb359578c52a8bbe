/*
 * Splits its text into one instantiated word object per space-separated word, each with its own
 * CanvasGroup, and fades the words in from left to right behind a moving front.
 * _fadeWordIndexOffset is the shared state. Update advances it by fadeInHorizontalSpeed words per
 * second, capped at the word count, and gives word i the alpha clamp((offset + fadeRegionWidth -
 * i) / fadeRegionWidth). fadeStartTime, fadeStartWord, alpha and fadeCompleteTime are all read
 * from or written to that offset, in place of the base class's clock-based fade. When new text
 * only extends the old text, the existing word objects are kept and only the new words are added.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

namespace GameViews.Story {
	public class StorySentenceElement : StoryViewElement {

		public GameObject wordPrefab;
		public bool pulsing;

		public float fadeInHorizontalSpeed = 10f;
		public float fadeRegionWidth = 5f;
		
		public Font tutorialFont;
		
		/// <summary>
		/// This is the number of seconds until the front reaches word 0. With speed 10 and width 5,
		/// setting 0.5 gives startPoint -5 and offset -10, and reading it back gives -(-10+5)/10 =
		/// 0.5.
		/// </summary>
		public override float fadeStartTime {
			get {
				return -(_fadeWordIndexOffset + fadeRegionWidth) / fadeInHorizontalSpeed;
			}
			set {
				var startPoint = -value * fadeInHorizontalSpeed;
				
				_fadeWordIndexOffset = startPoint - fadeRegionWidth;
			}
		}
		
		/// <summary>
		/// This is the front position rounded down; setting 3 with width 5 stores an offset of -2.
		/// </summary>
		public int fadeStartWord {
			get {
				return Mathf.FloorToInt (_fadeWordIndexOffset + fadeRegionWidth);
			}
			set {
				_fadeWordIndexOffset = value - fadeRegionWidth;
			}
		}
		
		public int fontSize {
			get {
				return _fontSize;
			}
			set {
				_fontSize = value;
				
				if (_wordTextComponents != null) {
					foreach (var text in _wordTextComponents) {
						text.fontSize = value;
					}
				}
			}
		}
		
		public int numberOfWords {
			get {
				return _wordTextComponents.Count;
			}
		}
		
		/// <summary>
		/// This is the number of seconds until the front reaches the last word; 12 words, offset
		/// -5, width 5 and speed 10 give 1.2. It turns negative once the offset is capped at the
		/// word count.
		/// </summary>
		public override float fadeCompleteTime {
			get {
				return (_wordTextComponents.Count - (_fadeWordIndexOffset + fadeRegionWidth)) / fadeInHorizontalSpeed;
			}
		}
		
		public string text {
			get {
				return _text;
			}
			set {
				if (_text != value) {
					var oldText = _text;
					_text = value;
					// The GameObject's name mirrors the text.
					name = _text;
					
					if (oldText != null && oldText.Length > 0 && value.StartsWith(oldText)) {
						var newText = value.Substring(oldText.Length);
						AddTextElements (newText);
					} else {
						RefreshTextElements ();
					}
				}
			}
		}
		
		public override Color color {
			get {
				return _color;
			}
			set {
				_color = value;
				if (_wordTextComponents != null) {
					// Word texts are only rewritten when the colour differs from the last one
					// applied.
					if (value != _prevColor) {
						foreach (var text in _wordTextComponents) {
							text.color = value;
						}
						_prevColor = value;
					}
				}
			}
		}
		
		public override float alpha {
			get {
				float time = _fadeWordIndexOffset + fadeRegionWidth;
				// This is the front's progress across the fade width: 0 before word 0 starts to
				// show, and 1 once the front has moved a full width past it.
				return Mathf.Clamp01 (time / fadeRegionWidth);
			}
			set {
				// do nothing
			}
		}
		
		/// <summary>
		/// A public field, so text set in the inspector is built into words in Awake.
		/// </summary>
		public string _text;
		
		private List<Text> _wordTextComponents = new List<Text> ();
		private List<CanvasGroup> _wordCanvasGroups = new List<CanvasGroup> ();
		private float _fadeWordIndexOffset;
		
		private int _fontSize;
		private Color _prevColor;
		
		private Animator _animator;
		
		protected void RefreshTextElements () {
			RemoveTextElements ();
			AddTextElements (_text);
		}
		
		protected void RemoveTextElements () {
			// Only children with a Text are removed, and Unity's Destroy takes effect at the end
			// of the frame, while the lists are cleared at once.
			foreach (Transform child in transform) {
				if (child.GetComponent<Text> () != null) {
					Destroy (child.gameObject);
				}
			}
			
			if (_wordTextComponents != null) {
				_wordTextComponents.Clear ();
				_wordCanvasGroups.Clear ();
			}
		}
		
		protected void AddTextElements (string newText) {
			if (_wordTextComponents == null) {
				_wordTextComponents = new List<Text> ();
				_wordCanvasGroups = new List<CanvasGroup> ();
			}
			
			// Splits on spaces and drops empty entries, so "a  b " gives two words.
			string[] wordElements = newText.Split (" ".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
			
			for (int i = 0; i < wordElements.Length; i++) {
				var wordElement = wordElements [i];
				
				var wordGo = GameObject.Instantiate (wordPrefab);
				wordGo.name = wordElement;
				var wordText = wordGo.GetComponent<Text> ();
				wordText.color = color;
				wordText.fontSize = _fontSize;
				wordText.text = wordElement;
				wordGo.transform.SetParent (transform, false);
				
				// Words that begin with a colour rich-text tag use tutorialFont.
				if (wordElement.StartsWith("<color=")) {
					wordText.font = tutorialFont;
				}

				var canvasGroup = wordGo.GetComponent<CanvasGroup> ();

				// Each word starts transparent, and Update raises its alpha.
				canvasGroup.alpha = 0f;

				_wordTextComponents.Add (wordText);
				_wordCanvasGroups.Add (canvasGroup);
			}
		}
		
		protected override void Awake () {
			base.Awake ();
			
			if (_text != null && _text.Length > 0) {
				RefreshTextElements ();
			}
			
			// An offset of minus the width puts the front at word 0, so the first word starts at
			// alpha 0.
			_fadeWordIndexOffset = -fadeRegionWidth;
			
			_animator = GetComponent<Animator> ();
		}
		
		protected void Update () {
			_fadeWordIndexOffset += fadeInHorizontalSpeed * Time.deltaTime;
			
			if (_fadeWordIndexOffset > numberOfWords) {
				_fadeWordIndexOffset = numberOfWords;
			}

			// Reassigning the colour pushes _color to the words whenever it differs from the last
			// colour applied.
			color = _color;
			var wordCanvasGroupCount = _wordCanvasGroups.Count;
			for (int i = 0; i < wordCanvasGroupCount; i++) {
				var canvasGroup = _wordCanvasGroups[i];
				var timeForAlpha = (_fadeWordIndexOffset +  fadeRegionWidth);
				// With width 5 and offset 0, the front is at 5, so word 0 gets 1, word 3 gets 0.4,
				// and word 5 or later gets 0.
				float alpha = Mathf.Clamp01 ((timeForAlpha - i) / fadeRegionWidth);
				canvasGroup.alpha = alpha;
			}
			
			if (_animator)
				_animator.SetBool ("Pulsing", pulsing);
		}
	}
}
