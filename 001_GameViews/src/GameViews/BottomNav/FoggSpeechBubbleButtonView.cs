using UnityEngine;
using UnityEngine.UI;

namespace GameViews.BottomNav
{
	/// <summary>
	/// A button in one of Fogg's speech bubbles; a click (OnClicked) raises OnClick with the button.
	/// </summary>
	public class FoggSpeechBubbleButtonView : MonoBehaviour
	{
		public Text buttonText;

		public delegate void OnClickEvent(FoggSpeechBubbleButtonView buttonView);
		public event OnClickEvent OnClick;

		public void SetText(string text)
		{
			buttonText.text = text;
		}

		public void OnClicked()
		{
			if (OnClick != null)
				OnClick(this);
		}
	}
}
