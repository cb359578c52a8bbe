/*
 * Shows the luggage paragraph and a suitcase counter such as 3/2. The text setter always
 * re-parses, while the count setters redraw only when the value changes.
 */
using UnityEngine;
using UnityEngine.UI;
using GameResources.MapData;

namespace GameViews.Departure.SubViews
{
	public class LuggageInfo : MonoBehaviour
	{
		public Text counterTextUI;
		public Text bodyTextUI;

		private string _text;
		public string text
		{
			get
			{
				return _text;
			}

			set
			{
				_text = value;
				bodyTextUI.text = TextMarkup.Parse(value);
			}
		}

		private int _suitcaseCount;
		public int suitcaseCount
		{
			get
			{
				return _suitcaseCount;
			}

			set
			{
				if (_suitcaseCount != value)
				{
					_suitcaseCount = value;
					UpdateCounterText();
				}
			}
		}

		private int _maximumSuitcases;
		public int maximumSuitcases
		{
			get
			{
				return _maximumSuitcases;
			}

			set
			{
				if (_maximumSuitcases != value)
				{
					_maximumSuitcases = value;
					UpdateCounterText();
				}
			}
		}

		void Awake()
		{
		}

		void Start()
		{
			// Start draws the counter once, because values equal to the defaults (0) never trigger
			// a setter redraw.
			UpdateCounterText();
		}

		void UpdateCounterText()
		{
			// Over the limit, the count is wrapped in n markup; for example, 3 suitcases with a
			// maximum of 2 show the 3 marked, then /2.
			var overTheLimit = suitcaseCount > maximumSuitcases;
			var htmlBegin = overTheLimit ? "<n>" : string.Empty;
			var htmlEnd = overTheLimit ? "</n>" : string.Empty;

			counterTextUI.text = TextMarkup.Parse(htmlBegin + suitcaseCount.ToString() + htmlEnd + "/" + maximumSuitcases.ToString());
		}
	}
}
