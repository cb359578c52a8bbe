/*
 * Shows one paragraph. It keeps the raw string, and its child Text named Text receives the parsed
 * markup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Departure.SubViews
{
	public class TextBlock : MonoBehaviour
	{
		private string _contents;

		Text _text;

		public string text
		{
			get
			{
				return _contents;
			}

			set
			{
				_contents = value;
				_text.text = TextMarkup.Parse(value);
			}
		}

		public void Awake()
		{
			var textObj = gameObject.FindChildWithName("Text");
			_text = textObj.GetComponent<Text>();
		}
	}
}
