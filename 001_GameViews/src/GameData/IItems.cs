using System.Collections.Generic;
using GameResources.Items;
using GameResources.MapData;

namespace GameData
{
    /// <summary>
    /// The goods the player carries, and the power of the sets they make.
    /// </summary>
    public interface IItems
    {
        ICollection<IItem> HeldItemsInItemSet(IItemSet itemSet);
        /// <summary>
        /// Null when no set has any power for the purpose on the journey.
        /// </summary>
        IItemSet BestItemSetForPurposeOnJourney(ItemPurpose purpose, IJourneyInfo journey);
        /// <summary>
        /// 0 to 1: the share of the set carried, less a penalty for an incomplete set.
        /// </summary>
        float AvailablePowerOfItemSet(IItemSet itemSet);
    }
}
