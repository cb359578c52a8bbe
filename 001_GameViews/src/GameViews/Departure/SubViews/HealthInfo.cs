/*
 * Shows the health text for a departure: a body paragraph plus a short line with the health cost
 * and item benefit. Each setter redraws only when the value changes, and the cost line is hidden
 * whenever it renders empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Departure.SubViews
{
	public class HealthInfo : MonoBehaviour
	{
		public Text bodyTextUI;
		public Text healthInfoTextUI;

		private string _bodyText;

		public string bodyText
		{
			get
			{
				return _bodyText;
			}

			set
			{
				if (_bodyText != value)
				{
					_bodyText = value;
					RefreshView();
				}
			}
		}

		int _healthCost;

		public int healthCost
		{
			get
			{
				return _healthCost;
			}

			set
			{
				if (_healthCost != value)
				{
					_healthCost = value;
					RefreshView();
				}
			}
		}

		int _itemBenefit;

		public int itemBenefit
		{
			get
			{
				return _itemBenefit;
			}

			set
			{
				if (_itemBenefit != value)
				{
					_itemBenefit = value;
					RefreshView();
				}
			}
		}

		public void Awake()
		{
			RefreshView();
		}

		void RefreshView()
		{
			bodyTextUI.text = TextMarkup.Parse(bodyText);
			healthInfoTextUI.text = TextMarkup.Parse(healthInfoText);
			healthInfoTextUI.gameObject.SetActive(!healthInfoTextUI.text.IsNullOrEmpty());
		}

		/// <summary>
		/// Empty when the cost is zero, which hides the line. Otherwise the negated cost is wrapped
		/// in n markup, with the benefit added in p markup when it is non-zero; for example,
		/// healthCost 3 and itemBenefit 2 give -3 followed by +2.
		/// </summary>
		string healthInfoText
		{
			get
			{
				var cost = healthCost;
				var itemBenefit = this.itemBenefit;

				if (cost != 0)
				{
					var healthInfoText = "<n>" + (-cost).ToString() + "</n>";

					if (itemBenefit != 0)
					{
						healthInfoText += "<p>+" + itemBenefit.ToString() + "</p>";
					}

					return healthInfoText;
				}

				return string.Empty;
			}
		}
	}
}
