/*
 * Lays out item views in rows that are columnsSize units wide. A single item is appended to the
 * first row with room. Arrange instead rebuilds the whole grid: it tears down the rows, waits for
 * the end of the frame, rescales items to the current width, and then packs them greedily. For
 * packing, items are sorted by size and each row keeps taking the largest item that still fits its
 * remaining width. Init must run first, because row creation reaches the asset database through
 * the parent view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameViews.Item;

namespace GameViews.Market {
    public class MarketItemGrid : MonoBehaviour {
        private MarketAndLuggageView marketAndLuggageView;
        [HideInInspector]
        public RectTransform rectTransform;
        public int columnsSize = 5;
        public float defaultItemBlockSize = 100;
        public ItemGridRow itemContainerRowPrefab;
        public float itemScaleFactor;

        public List<ItemGridRow> rows;

        public void Init(MarketAndLuggageView marketAndLuggageView) {
            rectTransform = GetComponent<RectTransform>();
            this.marketAndLuggageView = marketAndLuggageView;
        }

        public void AddItem(ItemView itemView) {
            itemView.scaleFactor = itemScaleFactor;
            if(rows != null) {
                foreach(var row in rows) {
                    if(row.CanFitItemInRow(itemView)) {
                        row.AddItemToRow(itemView);
                        return;
                    }
                }
            }
            // Used when no row exists or none has room.
            CreateRow().AddItemToRow(itemView);
        }

        public void Arrange(List<ItemView> items) {
            StartCoroutine(WaitFrameAndArrange(items));
        }

        public IEnumerator WaitFrameAndArrange(List<ItemView> items) {
            DestroyGridLayout();
            // Waits so the teardown and the RectTransform width are settled before sizes are
            // measured.
            yield return new WaitForEndOfFrame();
            SetItemBlockSize();
            ScaleGridElements(ref items);
            SortGridElementsByWidth(ref items);
            var grid = CreateGrid(ref items);
            ArrangeElementsInGrid(ref grid);
        }

        public void DestroyGridLayout() {
            if ((rows == null || rows.Count == 0)) {
                return;
            }
            for (int i = rows.Count - 1; i >= 0; i--)
            {
                rows[i].ClearItemSlots();
                Destroy(rows[i].gameObject);
                rows.RemoveAt(i);
            }
            rows.Clear();
        }

        private void SetItemBlockSize() {
            // Example: a width of 400 with 5 columns gives 80 per block, so the scale is 80/100 =
            // 0.8.
            var currentItemSize = rectTransform.rect.size.x / (float)columnsSize;
            itemScaleFactor = currentItemSize / defaultItemBlockSize;
        }

        private void ScaleGridElements(ref List<ItemView> items) {
            foreach(var itemView in items) {
                itemView.scaleFactor = itemScaleFactor;
            }
        }

        private void SortGridElementsByWidth(ref List<ItemView> uiElements) {
            uiElements.Shuffle();
            // OrderBy is stable, so the shuffle only randomises the order among equal sizes.
            // Assigning to the ref replaces the caller's list.
            uiElements = uiElements.OrderBy(go => go.GetComponent<ItemView>().item.stats.size).ToList();
        }

        private List<List<ItemView>> CreateGrid(ref List<ItemView> uiElements) {
            List<List<ItemView>> grid = new List<List<ItemView>>();
            while(uiElements.Count > 0) {
                grid.Add(CreateRow(columnsSize, ref uiElements));
            }
            return grid;
        }
 
        private List<ItemView> CreateRow(int remainingSize, ref List<ItemView> items) {
            List<ItemView> uiElements = new List<ItemView>();
            ItemView bestItem = null;
            // Example with sizes [1,2,2,3] and 5 columns: the first row takes 3 (leaving 2), then
            // 2 (leaving 0). The second row takes 2, then 1.
            while(GetLargestValidItem(ref bestItem, ref remainingSize, ref items)) {
                remainingSize -= bestItem.item.stats.size;
                items.Remove(bestItem);
                uiElements.Add(bestItem);
            }
            uiElements.Shuffle();
            return uiElements;
        }
 
        private bool GetLargestValidItem(ref ItemView bestItem, ref int remainingSize, ref List<ItemView> items) {
            bestItem = null;
            for(int i = 0; i < items.Count; i++) {
                if(items[i].item.stats.size <= remainingSize) {
                    bestItem = items[i];
                }
                else {
                    // The list is sorted ascending, so every later item is too large. The last
                    // item that fit is therefore the largest one.
                    break;
                }
            }
            return bestItem != null;
        }

        private void ArrangeElementsInGrid(ref List<List<ItemView>> grid) {
            // A new list replaces the old one, and CreateRow fills it in grid order.
            rows = new List<ItemGridRow>();
            for(int i = 0; i < grid.Count; i++) {
                ItemGridRow row = CreateRow();
                for(int j = 0; j < grid[i].Count; j++) {
                    row.AddItemToRow(grid[i][j]);
                }
            }
        }

        ItemGridRow CreateRow () {
            ItemGridRow itemContainerRow = Instantiate(marketAndLuggageView.assetDatabase.itemContainerRow);
            itemContainerRow.columnsSize = columnsSize;
            itemContainerRow.Init(marketAndLuggageView);
            itemContainerRow.transform.SetParent(transform, false);
            rows.Add(itemContainerRow);
            // Names are numbered from 1 because the row has already been added.
            itemContainerRow.name = "Row " + rows.Count;
            return itemContainerRow;
        }
    }
}
