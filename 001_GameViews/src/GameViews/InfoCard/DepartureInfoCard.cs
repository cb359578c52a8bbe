/*
 * Data for one departing journey. The constructor fixes the journey, whether it can be embarked on
 * now and a rich-text description. Icon, title, luggage and health are computed again on each read
 * from the shared player, journey data and asset data. Equality covers only the fixed values, so
 * the carousel's sequence comparison treats two cards built for the same journey, text and embark
 * state as unchanged.
 */
using GameResources;
using GameResources.MapData;
using UnityEngine;

namespace GameViews.InfoCard
{
	public class DepartureInfoCard : InfoCard
	{
		public Color transportInfoTextColor = Color.white;
		public Color timeInfoTextColor = new Color32(202,80,80,255);
		
		public IJourneyInfo journey { get; private set; }
		public bool hasEmbarkButton { get; private set; }
		public string markedUpText { get; private set; }
		
		internal DepartureInfoCard(IJourneyInfo journey)
		{
			this.journey = journey;
			// True only when the player's list of journeys leaving now contains this journey; the
			// carousel then shows an embark card instead of a plain departure card.
			hasEmbarkButton = player.journeysAvailableToLeaveNow.Contains(journey);

			string journeyDepartureText = player.DescriptionOfDaysUntilNextSailingOf(journey).ToLower();
			// With zero days until the next sailing nothing is appended; otherwise a space and the
			// described time to departure are added after the lower-cased departure description.
			string numberOfDaysText = player.DaysUntilNextSailingOf(journey) == 0 ? string.Empty : " "+TextGen.Calendar.DescribeTimeToDeparture(0, (int)journey.info.departureTime.hours, journey.info.isFlexiblyTimed, false);
			// Unity rich-text colour tags take hex colours, hence ToHexString on the two
			// configurable colours; the route name is also bolded.
			markedUpText = string.Format( "The <color=#{0}><b>{1}</b></color> departs for {2} <color=#{3}>{4}{5}</color>",
				transportInfoTextColor.ToHexString(),
				journey.info.routeNameForUseInClues,
				journey.destinationCity.displayName,
				timeInfoTextColor.ToHexString(),
				journeyDepartureText,
				numberOfDaysText
			);
		}
		
		public Sprite transportIcon { 
			get {
				return assetData.IconForTransport(journey.info.transportType);
			}
		}
		
		public string transportTitle {
			get {
				return journey.routeName;
			}
		}
		
		public int luggageCount {
			get {
				return journey.info.luggage.luggageSlots + player.ExtraLuggageForJourney(journey);
			}
		}
		
		public int healthChange {
			get {
				int healthEffectPerDayOfJourney = journeysData.HealthEffectPerDayOfJourney(journey);
				// The per-day health effect is combined over the journey's number of days and then
				// converted from ink health to the player's health scale.
				int healthEffectOverItsFullDuration = journeysData.HealthChangeOverDays(healthEffectPerDayOfJourney, journey.info.numberOfDays);
				int convertedToPlayerMutationScale = player.HealthFromInkHealth(healthEffectOverItsFullDuration);
				return convertedToPlayerMutationScale;
			}
		}

		public override bool Equals (object other)
		{
			DepartureInfoCard rhs = other as DepartureInfoCard;
			return rhs != null && journey == rhs.journey && markedUpText == rhs.markedUpText && hasEmbarkButton == rhs.hasEmbarkButton;
		}

		public override int GetHashCode ()
		{
			// Hashes the same three values that Equals compares, so equal cards hash equally.
			return Utils.Hash.Combine(journey.GetHashCode(), markedUpText.GetHashCode(), hasEmbarkButton.GetHashCode());
		}

		
		static Game.Player.IPlayer player { get { return GameData.Static.player; } }
		static GameData.Journeys.IJourneyData journeysData { get { return GameData.Static.journeyData; } }
		static GameResources.IAssetData assetData { get { return GameResources.Static.assetData; } }
	}
}
