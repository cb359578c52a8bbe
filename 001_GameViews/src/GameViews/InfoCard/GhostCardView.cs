/*
 * Info card view for a multiplayer ghost. It shows the ghost's day progress, how long ago it was
 * updated, its money and its health. The background is highlighted when the globe view's selected
 * ghost is this one. The card refreshes itself once a second because the elapsed-time text goes
 * stale, and tapping it raises an InfoCardTappedGhost event before the base click handling.
 */
using UnityEngine;

using UnityEngine.UI;

using GameData;
using GameData.Multiplayer;

using GameViews.Globe;

namespace GameViews.InfoCard
{
	public class GhostCardView : InfoCardView
	{
		/// <summary>
		/// Seconds between forced refreshes of the card.
		/// </summary>
		const float kRefreshDuration = 1f;
		
		public Color selectedColor;
		public Color defaultColor;
		
		Image	_backgroundImage;
		Text	_dayNumbersText;
		Text	_whenUpdatedText;
		Text	_moneyText;
		Text	_healthText;
		
		/// <summary>
		/// Starts at the full interval, so the first timed refresh comes one second after creation.
		/// </summary>
		float	_refreshTimer = kRefreshDuration;
		
		public new GhostInfoCard infoCard
		{
			get { return (GhostInfoCard)base.infoCard; }
			set { base.infoCard = value; }
		}
		
		// --- Lifecycle ---
		
		protected override void Awake ()
		{
			_backgroundImage= gameObject.FindChildWithName ("Background").GetComponent<Image>();
			_dayNumbersText	= gameObject.FindChildWithName ("DayNumbersText").GetComponent<Text>();
			_whenUpdatedText= gameObject.FindChildWithName ("WhenUpdatedText").GetComponent<Text>();
			_moneyText		= gameObject.FindChildWithName ("MoneyText").GetComponent<Text>();
			_healthText		= gameObject.FindChildWithName ("HealthLayout").FindChildWithName("HealthText").GetComponent<Text>();
		}
		
		// Because the InfoCards in the carousel are deliberately instantiated once and just updated if their
		// data model changes (which it never does), the time elapsed text component needs repeatedly updating
		// - thus this timer
		protected override void Start()
		{
			// Always called at creation from InfoCardsView, but we have to call it ourselves if this method is overridden
			UpdateFromCurrentInfoCard();
		}
		
		/// <summary>
		/// Counts down real frame time; each time it reaches zero the timer resets and the card is
		/// marked dirty before base.Update runs.
		/// </summary>
		protected override void Update()
		{
			_refreshTimer -= Time.deltaTime;
			if (_refreshTimer <= 0)
			{
				_refreshTimer = kRefreshDuration;
				dirty = true;
			}
				
			base.Update ();
		}
		
		/// <summary>
		/// Unlike the clue card, the event is raised before base.OnClicked.
		/// </summary>
		public override void OnClicked()
		{
			DynamicEvent.Raise("InfoCardTappedGhost", new System.Collections.Generic.Dictionary<string, object>{
				{ "ghost", infoCard.ghost },
			});
			
			base.OnClicked ();
		}

		protected override void UpdateFromCurrentInfoCard ()
		{
			Ghost ghost 	= infoCard.ghost;
			// Compares by reference to the globe view's selected ghost, so only that exact Ghost
			// instance is drawn in the selected colour.
			bool embodied	= globeView.multiplayerManager.selectedGhost == ghost;
			
			if(embodied)
				_backgroundImage.color = selectedColor;
			else
				_backgroundImage.color = defaultColor;
			
			int currentDay 		= (int)clock.currentTime.days;
			int totalDays		= infoCard.ghost.numberOfDays;
			string dayMarkup	= string.Empty;
			
			// Example: on day 3 of a 10-day ghost this gives DAY 3/<b>10</b>; from day 10 onward
			// it gives DAY <b>10</b>.
			if(totalDays > currentDay)
				dayMarkup = "DAY " + currentDay + "/<b>" + totalDays + "</b>";
			else
				dayMarkup = "DAY <b>" + totalDays + "</b>";
			
			_dayNumbersText.text	= dayMarkup.Parse();
			
			string lastUpdatedMarkup;
			System.DateTime updateTime	= ghost.lastUpdated;
			System.DateTime utcNow = System.DateTime.UtcNow;
			// Elapsed time is the current UTC time minus the ghost's lastUpdated; from 7 days up
			// the text is just Updated a while ago.
			System.TimeSpan timeDiff		= utcNow - updateTime;
			
			if(timeDiff.TotalDays < 7)
				lastUpdatedMarkup = "Updated <b>" + DescriptionOfTimeIntervalSinceUpdate(timeDiff) + "</b>";
			else
				lastUpdatedMarkup = "Updated a while ago";
			
			_whenUpdatedText.text	= lastUpdatedMarkup.Parse();
			// Only the pounds part of the latest money is shown, prefixed with £.
			_moneyText.text			= "£" + ghost.latestMoney.pounds;
			_healthText.text		= "" + ghost.latestHealth;
		}
		
		/// <summary>
		/// Checked from the shortest bound upward, so the first matching bucket wins. For example,
		/// 90 minutes gives a few hours ago, 36 hours gives yesterday and 2.5 days gives two days
		/// ago.
		/// </summary>
		string DescriptionOfTimeIntervalSinceUpdate(System.TimeSpan timeDiff)
		{
			if (timeDiff.TotalMinutes < 1) return "seconds ago";
			if (timeDiff.TotalHours < 1) return "minutes ago";
			if (timeDiff.TotalDays < 1) return "a few hours ago";
			if (timeDiff.TotalDays < 2) return "yesterday";
			if (timeDiff.TotalDays < 3) return "two days ago";
							      return "a few days ago";
		}
		
		static IClock clock { get { return GameData.Static.clock; } }
		static IGlobeView globeView { get { return Static.globeView; } }
	}
}
