/*
 * A fading story heading whose colour and alpha go through its Text component.
 */
using UnityEngine;

using UnityEngine.UI;

namespace GameViews.Story {
	public class StoryHeadingElement : StoryViewElement {

		protected override void Awake () {
			base.Awake ();
			textComponent = GetComponent<Text> ();
		}
	}
}
