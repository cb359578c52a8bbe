/*
 * A single grid row whose capacity is measured in item size units, not item count; items are added
 * through newly created slots.
 */
using GameViews.Item;
using UnityEngine;

/// <summary>
/// View for a row of grid items.
/// </summary>
public class ItemGridRow : ItemContainerViewBase
{
    
    public int columnsSize = 5;

    /// <summary>
    /// Sums the sizes of the items currently in the row.
    /// </summary>
    public int currentColumnsSize {
        get {
            var itemViews = GetItemViews ();
            int rowSize = 0;
            foreach(var itemView in itemViews){
                rowSize += itemView.item.stats.size;
            }
            return rowSize;
        }
    }

    /// <summary>
    /// For example, with 5 columns and 3 already used, an item of size 2 fits but one of size 3
    /// does not.
    /// </summary>
    public bool CanFitItemInRow (GameViews.Item.ItemView itemView){
        return currentColumnsSize + itemView.item.stats.size <= columnsSize;
    }

    public void AddItemToRow (GameViews.Item.ItemView itemView){
        var slot = CreateItemSlot ();
        slot.transform.SetParent ( rectTransform, false );
        slot.Slot ( itemView, true );
    }
}
