using UnityEngine;
using System.Collections;
using GameData;
using System.Collections.Generic;
using GameResources.Items;
using Game.Player;
using GameResources.MapData;

namespace GameData
{
    public class Items : MonoBehaviour, IItems
    {
        private const float kMultiplierForIncompleteSet = 0.9f;



        public ICollection<IItem> allItems
        {
            get { return GameResources.Static.itemData.items.Values; }
        }

        public ICollection<IItem> heldItems
        {
            get
            {
                // A set, so each carried item appears once however many the player holds.
                ICollection<IItem> retVal = new HashSet<IItem>();

                foreach ( var item in allItems )
                {
                    if ( this.CarriedQuantityOfItem( item ) > 0 )
                    {
                        retVal.Add( item );
                    }
                }

                return retVal;
            }
        }

        public int CarriedQuantityOfItem( IItem currItem )
        {
            // Static.player is dereferenced with no null check, so this throws when no game is
            // running.
            return Static.player.CarriedQuantityOfItem( currItem );
        }

        public ICollection<IItem> HeldItemsInItemSet(IItemSet itemSet)
        {
            return Static.player.HeldItemsInItemSet( itemSet );
        }

        public IItemSet BestItemSetForPurposeOnJourney( ItemPurpose purpose, IJourneyInfo journey )
        {
            IItemSet bestItemSet = null;

            // Starting at zero means a set with no available power is never chosen; null comes
            // back when nothing scores above zero, and on a tie the first set found is kept.
            float bestScore = 0f;

            // go through all the item sets, and find the one which has the highest power available to the player
            var itemSets = Static.gameData.resources.itemData.itemSets.Values;

            foreach ( IItemSet itemSet in itemSets )
            {
                if ( itemSet.ValidForPurpose( purpose ) ) // the itemSet must be valid for the specific purpose, otherwise it's no good, must check for this first because itemSets may not have any power for people that they aren't valid for
                {
                    if ( itemSet.ValidForJourneyAndPurpose( journey, purpose) ) // before worrying about the actual power, work out whether the itemSet is currently valid - if it's not, it has 0 power, this symbolises that the news has affected whether the itemSet is valid for the journey
                    {
                        float itemSetPower = this.AvailablePowerOfItemSet( itemSet );

                        if ( purpose == ItemPurpose.Health )
                        {
                            // if it's a health thing, we want the best set for the player to wear, not the highest possible effect
                            // so we need make it an estimate of the drop in health that the set will have on the NPC that it's being worn by
                            itemSetPower *= itemSet.scaleOfEffect;
                        }

                        if ( itemSetPower > bestScore )
                        {
                            bestScore = itemSetPower;
                            bestItemSet = itemSet;
                        }
                    }
                }
            }

            return bestItemSet;
        }

        public float AvailablePowerOfItemSet( IItemSet itemSet )
        {
            float retVal = 0.0f;

            if ( itemSet != null )
            {
                float itemSetSizePlayerCarriesWithSet   = ItemsUtils.SumOfSizesOf( this.HeldItemsInItemSet( itemSet ) );
                float itemSetSizeForMaxPower            = ItemsUtils.SumOfSizesOf( itemSet.items );

                // This converts from size to power. 
                retVal = itemSetSizePlayerCarriesWithSet / itemSetSizeForMaxPower;

                // The sizes are compared exactly, so any shortfall at all applies the 0.9 penalty.
                if ( itemSetSizeForMaxPower != itemSetSizePlayerCarriesWithSet )
                {
                    // If they have an incomplete set, scale it down
                    retVal *= kMultiplierForIncompleteSet;
                }
            }

            return retVal;
        }


    }
}
