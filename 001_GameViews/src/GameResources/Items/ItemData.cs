/*
 * Loads the game's item catalogue. In `Awake`, the component reads a JSON text asset from
 * Resources and parses it. It then builds a dictionary of `Item`s from the "items" object and a
 * dictionary of `ItemSet`s from "sets", both keyed by their JSON property names, and logs the
 * counts and elapsed time. Items must be built before sets, because each `ItemSet` constructor
 * calls back into `FindItemsInSet`, which scans the items already loaded. Each `Item` resolves its
 * own set later through `FindItemSetForItem`.
 */
using UnityEngine;
using static Utils;
using static Utils.Profiling;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using GameResources.MapData;

namespace GameResources.Items
{
  public class ItemData : MonoBehaviour, IItemData
  {
    private const string kItemDataResourceLocation = "Imported/GameData/itemsdata";

    private Dictionary<string, IItem> _items;
    private Dictionary<string, IItemSet> _itemSets;
    /// <summary>
    /// Public serialized container; the `mapData` property reads and writes its `Result`.
    /// </summary>
    public IMapDataContainer _mapData;

    public IMapData mapData
    {
      get
      {
        return _mapData.Result;
      }
      set
      {
        _mapData.Result = value;
      }
    }
    public ReadOnlyDictionary<string, IItem> items { get { return _items.AsReadOnly(); } }
    public ReadOnlyDictionary<string, IItemSet> itemSets { get { return _itemSets.AsReadOnly(); } }

    public void Awake()
    {
      var timer = new Utils.Profiling.Timer();
      // Expects the text asset to exist at this path; `textAsset.text` is read without a null
      // check.
      TextAsset textAsset = Resources.Load<TextAsset>(kItemDataResourceLocation);
      JToken jsonData = JSON.Deserialise( textAsset.text );
      // This must come before `ReadItemSets`, because building each set scans `_items` through
      // `FindItemsInSet`.
      _items = ReadItems( jsonData["items"] );
      _itemSets = ReadItemSets( jsonData["sets"] );

      Utils.Log($"ItemData read {items.Count} items");
      Utils.Log($"ItemData read {itemSets.Count} item sets");
      Utils.Log($"ItemData initialisation took {timer.runningTime}");
    }

    /// <summary>
    /// Does a linear scan over all items and keeps those whose `nameOfSet` equals the set's name
    /// exactly. It returns a new list on each call and an empty list when nothing matches.
    /// </summary>
    public List<IItem> FindItemsInSet( IItemSet itemSet )
    {
      var setName = itemSet.name;
      var setItems = new List<IItem>();

      foreach( var item in items.Values )
      {
        if( item.nameOfSet == setName )
        {
          setItems.Add( item );
        }
      }

      return setItems;
    }

    public IItemSet FindItemSetForItem( IItem item )
    {
      // Looks the item's `nameOfSet` up in `itemSets` through `GetOrDefault`.
      return itemSets.GetOrDefault( item.nameOfSet );
    }

    Dictionary<string, IItem> ReadItems( JToken itemsData )
    {
      var items = new Dictionary<string, IItem>();
      // The cast requires "items" to be a JSON object; each property name becomes the item's key
      // and `name`.
      var itemsObject = (JObject)itemsData;

      foreach( var prop in itemsObject )
      {
        var name = prop.Key;
        var itemData = prop.Value;
        var item = new Item(this, name, itemData);

        items[name] = item;
      }

      return items;
    }

    Dictionary<string, IItemSet> ReadItemSets( JToken itemSetsData )
    {
      var itemSets = new Dictionary<string, IItemSet>();
      // The same object-shaped layout as the items, but each value is handed to `ItemSet`, which
      // fills its member list straight away.
      var itemSetsObject = (JObject)itemSetsData;

      foreach( var prop in itemSetsObject )
      {
        var name = prop.Key;
        var itemSetData = prop.Value;
        var itemSet = new ItemSet(this, name, itemSetData);

        itemSets[name] = itemSet;
      }

      return itemSets;
    }
  }
}
