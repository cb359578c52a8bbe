using GameData;
using GameResources.MapData;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Globe.Impl
{
	/// <summary>
	/// The ticket price of a journey, shown on the globe's UI canvas halfway along the journey;
	/// the JourneyManager places and fills it each frame. Its "CostText" child shows the price in
	/// pounds, in the colour of its scheme.
	/// </summary>
	public class JourneyCostIcon : MonoBehaviour
	{
		public enum ColourScheme
		{
			Normal,
			Unavailable
		}

		public Color normalColour = Color.white;
		public Color unavailableColour = Color.red;

		public IJourneyInfo targetJourney { get; set; }
		public ColourScheme colourScheme { get; set; }

		private Text _costText;
		private MoneyValue _cost;

		public Vector3 screenPos
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public MoneyValue cost
		{
			get { return _cost; }
			set
			{
				_cost = value;
				_costText.text = "£" + value.pounds.ToString();
				_costText.color = colourScheme == ColourScheme.Normal ? normalColour : unavailableColour;
			}
		}

		public bool isShown
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}

		void Awake()
		{
			_costText = gameObject.FindChildWithName("CostText").GetComponent<Text>();
		}
	}
}
