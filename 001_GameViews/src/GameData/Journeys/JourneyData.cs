using GameResources.Items;
using GameResources.MapData;
using UnityEngine;

namespace GameData.Journeys
{
    /// <summary>
    /// Fares and luggage fees come from the journey's info; the daily health effect sums the
    /// health mods of the journey types named by the journey's tags.
    /// </summary>
    public class JourneyData : MonoBehaviour, IJourneyData
    {
        private readonly CustomJourneyInfos _customJourneys = new CustomJourneyInfos();

        public ICustomJourneyInfosMutable customJourneysMutable { get { return _customJourneys; } }

        public MoneyValue CostOfTicketForJourney(IJourneyInfo journey)
        {
            return journey.info.cost;
        }

        public MoneyValue CostOfExtraBaggageForJourney(IJourneyInfo journey)
        {
            return journey.info.luggage.extraLuggage.cost;
        }

        public int HealthEffectPerDayOfJourney(IJourneyInfo journey)
        {
            int healthEffect = 0;
            foreach (string condition in journey.info.tags)
            {
                IJourneyTypeInfo journeyType = GameResources.Static.mapData.JourneyTypeForCondition(condition);
                if (journeyType != null)
                    healthEffect += journeyType.healthMod;
            }
            return healthEffect;
        }

        /// <summary>
        /// The set's scale of effect, in the share of the set the player carries.
        /// </summary>
        public float HealthBoostPerDayOfBestItemSet(IJourneyInfo journey)
        {
            IItemSet itemSet = Static.items.BestItemSetForPurposeOnJourney(ItemPurpose.Health, journey);
            return itemSet != null ? Static.items.AvailablePowerOfItemSet(itemSet) * itemSet.scaleOfEffect : 0;
        }

        public int HealthChangeOverDays(int healthChangePerDay, int numberOfDays)
        {
            return healthChangePerDay * numberOfDays;
        }
    }
}
