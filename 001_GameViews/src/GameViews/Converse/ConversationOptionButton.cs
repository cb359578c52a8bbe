using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Converse
{
	/// <summary>
	/// One option of the conversation, clicked or picked by its number key; each subclass carries
	/// what it offers and shows its name on the button's text. A disabled option takes no click.
	/// </summary>
	public abstract class ConversationOptionButton : MonoBehaviour
	{
		public ConverseOptionsView optionsView;

		public delegate void OnClickEvent(ConversationOptionButton option);
		public event OnClickEvent OnClick;

		public void Click()
		{
			if(GetComponent<Button>().interactable && OnClick != null)
			{
				OnClick(this);
			}
		}

		public void SetEnabled(bool enabled)
		{
			GetComponent<Button>().interactable = enabled;
		}

		protected void SetLabel(string label)
		{
			GetComponentInChildren<Text>().text = label;
		}
	}
}
