/*
 * Converts between suitcase grid coordinates and local, world and screen positions, for a grid of
 * four columns by two rows laid over this rect. CalculateItemScale must run before the
 * conversions, because they read the block sizes it stores. SuitcaseView calls it on Show and in
 * every Update.
 */
using UnityEngine;

namespace GameViews.Luggage
{
    public class SuitcaseViewItemContainer : MarketLuggageViewRectTransformUIBase {

        public Vector2 defaultItemSize = new Vector2(120, 100);
        public Vector2 itemBlockSize;
        public float itemScaleFactor;

        public Vector2 scaledItemBlockSize;
        public float scaledItemScaleFactor;

        public void CalculateItemScale()
        {
            // A block is a quarter of the world width by half the world height. For example,
            // 480x200 at scale 1 gives blocks of 120x100 and a factor of min(1,1)=1, while 240x200
            // gives 60x100 and a factor of 0.5. The scaled values divide by this transform's world
            // scale to give local units.
            itemBlockSize = new Vector2(rectTransform.GetWidth() * rectTransform.lossyScale.x / 4, rectTransform.GetHeight() * rectTransform.lossyScale.y / 2);
            itemScaleFactor = Mathf.Min(itemBlockSize.x / defaultItemSize.x, itemBlockSize.y / defaultItemSize.y);
            scaledItemBlockSize = new Vector2(itemBlockSize.x / transform.lossyScale.x, itemBlockSize.y / transform.lossyScale.y);
            scaledItemScaleFactor = itemScaleFactor / transform.lossyScale.x;
        }

        public Vector2 ItemToWorldPosition(Game.Luggage.InventoryItem item)
        {
            Vector2 result = SuitcasePositionToWorldPosition(item.position);
            // Moves from the cell centre to the cell's top-left corner, then to the centre of an
            // area size blocks wide and one block high.
            result += new Vector2(-itemBlockSize.x * 0.5f, itemBlockSize.y * 0.5f);
            result += new Vector2(itemBlockSize.x * item.item.stats.size, -itemBlockSize.y) * 0.5f;

            return result;
        }

        public Vector2 ItemToLocalPosition(Game.Luggage.InventoryItem item)
        {
            return SuitcasePositionToLocalPosition(item.position);
        }

        public Vector2 SuitcasePositionToWorldPosition(Game.Luggage.SuitcasePosition suitcasePosition)
        {
            return SuitcasePositionToLocalPosition(suitcasePosition) + (Vector2)rectTransform.position;
        }

        public Vector2 SuitcasePositionToLocalPosition(Game.Luggage.SuitcasePosition suitcasePosition)
        {
            // Rows grow downward. Position (0,0) in a 480x200 rect with 120x100 blocks gives
            // (0,0), minus (240,-100) for the top-left corner = (-240,100), minus (-60,50) for the
            // half block = (-180,50), the centre of the top-left cell. Position (3,1) gives
            // (180,-50).
            Vector2 result = new Vector2(suitcasePosition.x * scaledItemBlockSize.x, -suitcasePosition.y * scaledItemBlockSize.y);
            result -= new Vector2(rectTransform.GetWidth() * 0.5f, -rectTransform.GetHeight() * 0.5f);
            result -= new Vector2(-scaledItemBlockSize.x * 0.5f, scaledItemBlockSize.y * 0.5f);

            return result;
        }

        public Vector2 TransformWorldPositionToSuitcasePosition(Vector2 position)
        {
            Vector2 localPosition = position - (Vector2)rectTransform.position;
            return TransformLocalPositionToSuitcasePosition(localPosition);
        }

        public Vector2 TransformLocalPositionToSuitcasePosition(Vector2 localPosition)
        {
            localPosition += new Vector2(rectTransform.GetWidth() * rectTransform.lossyScale.x * 0.5f, rectTransform.GetHeight() * rectTransform.lossyScale.y * 0.5f);
            localPosition += new Vector2(-itemBlockSize.x * 0.5f, itemBlockSize.y * 0.5f);
            // Reverses the local mapping using world-sized blocks and flips rows with 2 minus y,
            // so (-180,50) from above returns (0,0). The result is fractional and is not snapped
            // to a cell.
            return new Vector2(localPosition.x / itemBlockSize.x, 2 - localPosition.y / itemBlockSize.y);
        }

        public Vector2 SuitcasePositionToScreenPosition(Game.Luggage.SuitcasePosition suitcasePosition)
        {
            Vector2 result = new Vector2(rectTransform.position.x, rectTransform.position.y);
            result -= new Vector2(rectTransform.GetWidth() * rectTransform.lossyScale.x * 0.5f, rectTransform.GetHeight() * rectTransform.lossyScale.y * 0.5f);
            // Here rows grow upward from the rect's bottom-left corner, and no half-block offset
            // is applied.
            result += Vector2.Scale(suitcasePosition, itemBlockSize);

            return result;
        }

        public Vector2 SuitcasePositionToGUIScreenPosition(Game.Luggage.SuitcasePosition suitcasePosition)
        {
            // Same as the method above, except y is measured down from the top of the screen.
            Vector2 result = new Vector2(rectTransform.position.x, Screen.height - rectTransform.position.y);
            result -= new Vector2(rectTransform.GetWidth() * rectTransform.lossyScale.x * 0.5f, rectTransform.GetHeight() * rectTransform.lossyScale.y * 0.5f);
            result += Vector2.Scale(suitcasePosition, itemBlockSize);

            return result;
        }
    }
}
