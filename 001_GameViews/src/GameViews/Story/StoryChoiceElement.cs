/*
 * A clickable choice line backed by a StorySentenceElement on the same object. A click passes
 * choiceIndex to StoryViewContents only once the text has mostly faded in. MorphToSentence turns
 * the chosen line into plain story text by removing its animator, button, trigger, image and
 * finally this component.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GameViews.Story {
	public class StoryChoiceElement : MonoBehaviour {

		public StoryViewContents storyViewContents;
		public Color colorAfterChoosing;

		private StorySentenceElement _sentenceElement;

		public StorySentenceElement sentenceElement {
			get {
				return _sentenceElement;
			}
		}

		/// <summary>
		/// Stays -1 until a caller assigns an index.
		/// </summary>
		private int _choiceIndex = -1;

		public int choiceIndex {
			get {
				return _choiceIndex;
			}
			set {
				_choiceIndex = value;
			}
		}

		public void OnClicked () {
			// Clicks are ignored while the sentence alpha is 0.8 or less, that is, while it is
			// still fading in.
			if (_sentenceElement.alpha > 0.8f) {
				Utils.Log (_sentenceElement.text + " clicked");
				storyViewContents.OnChoiceSelected (choiceIndex);
			}
		}
		
		public void MorphToSentence (string newSentence) {
			Animator animator = GetComponent<Animator> ();
			animator.enabled = false;
			Destroy (animator);
			
			// The count is read before the text changes; the fade front is then moved back to it,
			// so that words appended from that index start out transparent.
			var numberOfWords = sentenceElement.numberOfWords;
			
			sentenceElement.color = colorAfterChoosing;
			sentenceElement.text = newSentence;
			sentenceElement.fadeStartWord = numberOfWords;
			
			Destroy (GetComponent<Button> ());
			Destroy (GetComponent<EventTrigger> ());
			Destroy (GetComponent<Image> ());
			
			// This component is removed last, leaving the object as an ordinary sentence element.
			Destroy (this);
		}
		
		private void Awake () {
			_sentenceElement = GetComponent<StorySentenceElement> ();
		}
	}
}
