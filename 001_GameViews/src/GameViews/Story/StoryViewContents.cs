using System.Collections.Generic;
using System.Linq;
using Teltedor;
using UnityEngine;

namespace GameViews.Story {
	/// <summary>
	/// The story told in the story view: each chunk's content as a sentence whose words fade in,
	/// then its options as choices, clicked or picked by number key, or a continue button once the
	/// story has no options left. A chosen option stays as text and the story goes on below it.
	/// </summary>
	public class StoryViewContents : MonoBehaviour {

		public StoryView storyView;
		public StorySentenceElement sentencePrefab;
		public StoryChoiceElement choicePrefab;
		public StoryContinueElement continuePrefab;

		/// <summary>
		/// Words a second that the fade front moves once debug fast mode is on.
		/// </summary>
		public float debugFastModeSpeed = 1000f;

		private List<StorySentenceElement> _sentences = new List<StorySentenceElement> ();
		private List<StoryChoiceElement> _choices = new List<StoryChoiceElement> ();
		private List<StoryOption> _options;
		private StoryContinueElement _continue;
		private bool _debugFastMode;

		/// <summary>
		/// True while choices or the continue button wait for the player.
		/// </summary>
		public bool hasStory {
			get {
				return _choices.Count > 0 || _continue != null;
			}
		}

		public string currentText {
			get {
				return string.Join (" ", _sentences.Select (sentence => sentence.text));
			}
		}

		public void EnableDebugFastMode () {
			_debugFastMode = true;
		}

		/// <summary>
		/// Clears what was shown, then shows the story's latest chunk.
		/// </summary>
		public void ShowNewStory () {
			foreach (Transform child in transform) {
				Destroy (child.gameObject);
			}
			_sentences.Clear ();
			_choices.Clear ();
			_continue = null;

			ShowLatestChunk ();
		}

		public void OnChoiceSelected (int choiceIndex) {
			StoryOption option = _options [choiceIndex];
			StoryChoiceElement chosen = _choices [choiceIndex];
			foreach (StoryChoiceElement choice in _choices) {
				if (choice != chosen) {
					Destroy (choice.gameObject);
				}
			}
			_choices.Clear ();

			chosen.MorphToSentence (option.title);
			_sentences.Add (chosen.sentenceElement);

			story.ContinueFrom (option.linkPath);
			ShowLatestChunk ();
		}

		/// <summary>
		/// The story has ended: the view hides.
		/// </summary>
		public void OnContinueSelected () {
			Destroy (_continue.gameObject);
			_continue = null;
			storyView.Hide ();
		}

		/// <summary>
		/// Strings and inserted clues make one sentence; a chapter heading shows the chapter title
		/// as a large title. The choices fade in after the sentence, or else the continue button.
		/// </summary>
		private void ShowLatestChunk () {
			StoryChunk chunk = story.state.LatestChunk;
			string text = string.Empty;
			foreach (object content in chunk.Content) {
				if (content is string) {
					text += (string)content;
				} else if (content is InsertClueFromGenericLocal) {
					text += ((InsertClueFromGenericLocal)content).generatedText;
					GameData.Static.player.AddClue (((InsertClueFromGenericLocal)content).generatedClue);
				} else if (content is NextHeadingStyle && ((NextHeadingStyle)content).styleName == "chapter") {
					Static.largeTitleView.ShowTitle (GameData.Static.random.currentSeedString);
				}
			}

			StorySentenceElement sentence = AddSentence (Instantiate (sentencePrefab), text);
			_sentences.Add (sentence);

			_options = chunk.Options;
			if (_options != null) {
				for (int i = 0; i < _options.Count; i++) {
					StoryChoiceElement choice = Instantiate (choicePrefab);
					choice.storyViewContents = this;
					choice.choiceIndex = i;
					AddSentence (choice.sentenceElement, _options [i].title).fadeStartTime = sentence.fadeCompleteTime;
					_choices.Add (choice);
				}
			} else {
				_continue = Instantiate (continuePrefab);
				_continue.storyViewContents = this;
				_continue.transform.SetParent (transform, false);
				_continue.fadeStartTime = sentence.fadeCompleteTime + _continue.additionalDelay;
			}
		}

		private StorySentenceElement AddSentence (StorySentenceElement sentence, string text) {
			sentence.transform.SetParent (transform, false);
			sentence.fadeInHorizontalSpeed *= PlayerPrefs.GetFloat (Settings.Impl.TextSpeedSlider.kTextSpeedPlayerPrefName, 1f);
			if (_debugFastMode) {
				sentence.fadeInHorizontalSpeed = debugFastModeSpeed;
			}
			sentence.text = text;
			return sentence;
		}

		/// <summary>
		/// Number key N picks the Nth choice, as a click on it would.
		/// </summary>
		private void Update () {
			int numberPressed = InputX.GetNumberKey ();
			if (_choices.IsIndexValid (numberPressed - 1)) {
				_choices [numberPressed - 1].OnClicked ();
			}
		}

		private static Teltedor.Story story {
			get {
				return GameData.Static.game.story;
			}
		}
	}
}
