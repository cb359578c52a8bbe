/*
 * Builds one immutable game item from its JSON entry. The entry supplies display text, sale stats,
 * type, London-market availability, continent and market restrictions, set membership, and an
 * optional "usage" block that decides whether and how the item can be used with NPCs, with Fogg,
 * or on a journey. Absent optional keys become nulls, which the members read as "unrestricted" or
 * "not usable". The icon sprite is loaded lazily on first access. The item's set is looked up
 * through the owning `ItemData` on every access rather than stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using GameResources.MapData;
using static Utils;

namespace GameResources.Items
{
  public class Item : IItem
  {
    /// <summary>
    /// Resource folder that prefixes every icon path built by `iconPath`.
    /// </summary>
    private const string kItemIconsFolder = "Items";

    /// <summary>
    /// The owning `ItemData`, kept so the `set` property can look up this item's set by name.
    /// </summary>
    private ItemData _owner;
    private string _name;
    private string _displayName;
    private string _shortDisplayName;
    private string _clueDisplayName;
    private string _descriptionOfItem;
    private string _article;
    private bool _isPlural;
    private IItemSaleStats _stats;
    private ItemType _type;
    private Sprite _icon;
    private string _timetableRegionText;
    /// <summary>
    /// A value of -1 means the item is in the London market on all playthroughs; see
    /// `inLondonMarketOnAllPlaythroughs`.
    /// </summary>
    private int _inLondonMarketOnPlaythrough;
    /// <summary>
    /// Null when the JSON has no "continents" list, which `CanBePurchasedInContinent` treats as
    /// purchasable everywhere.
    /// </summary>
    private HashSet<string> _purchaseContinents;
    /// <summary>
    /// This list and the sale-market list below stay null when their JSON key is absent.
    /// </summary>
    private ReadOnlyCollection<string> _hardCodedPurchaseMarkets;
    private ReadOnlyCollection<string> _hardCodedSaleMarkets;
    private string _nameOfSet;
    private bool _canBeUsed;
    private bool _isConsumedByNPC;
    private string _necessaryCondition;
    private ReadOnlyCollection<string> _npcTypes;
    private string _dialogueToUseWithNPC;
    private int _healthBoostInConversationWithFogg;

    public Item( ItemData owner, string name, JToken itemData )
    {
      _owner = owner;
      _name = name;

      _displayName = itemData.ChildAsObject<string>( "name" );
      // This depends on `_displayName` already being set on the line above, because the
      // `displayName` property reads that field.
      _shortDisplayName = itemData.ChildAsObject<string>( "shortName" ) ?? displayName;
      _clueDisplayName = itemData.ChildAsObject<string>( "pluralisedDescriptor" );
      _descriptionOfItem = itemData.ChildAsObject<string>("description");
      // Falls back to "a" when the JSON gives no article.
      _article = itemData.ChildAsObject<string>("article") ?? "a";
      _isPlural = itemData.ChildAsObject<bool>("isPlural");

      // Passes `this` as the owner, so the stats object can refer back to this item.
      _stats = new ItemSaleStats( this, itemData["stats"] );
      // A missing or unrecognised "itemType" string becomes `ItemType.Social`; see
      // `GetTypeFromTypeString`.
      _type = GetTypeFromTypeString( itemData.ChildAsObject<string>( "itemType" ) );

      _timetableRegionText = itemData.ChildAsObject<string>( "regionText" );
      _inLondonMarketOnPlaythrough = itemData.ChildAsObject<int>( "inLondonOnPlaythrough" );

      var purchaseContinents = itemData.ChildAsObject<List<string>>( "continents" );
      _purchaseContinents = purchaseContinents != null ? new HashSet<string>(purchaseContinents) : null;

      var hardCodedPurchaseMarkets = itemData.ChildAsObject<List<string>>( "purchaseMarkets" );
      _hardCodedPurchaseMarkets = hardCodedPurchaseMarkets != null ? hardCodedPurchaseMarkets.AsReadOnly() : null;

      var hardCodedSaleMarkets = itemData.ChildAsObject<List<string>>( "saleMarkets" );
      _hardCodedSaleMarkets = hardCodedSaleMarkets != null ? hardCodedSaleMarkets.AsReadOnly() : null;

      _nameOfSet = itemData.ChildAsObject<string>( "partOfSet" );

      JToken usageData = itemData["usage"];

      // Having a "usage" block at all is what makes the item usable. Without it, `canBeUsed` and
      // `isConsumedByNPC` stay false and the NPC and Fogg fields keep their defaults.
      if( usageData != null )
      {
        _canBeUsed = true;
        // Inverted flag: the item is consumed unless "nonConsumable" is true.
        _isConsumedByNPC = !usageData.ChildAsObject<bool>("nonConsumable");
        _necessaryCondition = usageData.ChildAsObject<string>("condition");
        
        var npcUsageData = usageData["npc"];

        if( npcUsageData != null )
        {
          // Expects "npcTypes" to be present whenever an "npc" block is, because `AsReadOnly` is
          // called directly on the result.
          _npcTypes = npcUsageData.ChildAsObject<List<string>>("npcTypes").AsReadOnly();
          // The default line has a `{0}` placeholder in format-string style.
          _dialogueToUseWithNPC = npcUsageData.ChildAsObject<string>("dialogue") ?? "Can I offer you something, {0}?";
        }
        
        var foggUsageData = usageData["fogg"];

        if( foggUsageData != null )
        {
          // Stays 0 when there is no "fogg" block.
          _healthBoostInConversationWithFogg = foggUsageData.ChildAsObject<int>( "healthBoost" );
        }
      }
    }

    public IItemData owner { get { return _owner; } }
    
    public string name { get { return _name; } }
    public string displayName { get { return _displayName; } }
    public string clueDisplayName { get { return _clueDisplayName; } }
    /// <summary>
    /// Returns the internal key, not the JSON "description" text; that text comes from
    /// `displayDescription`.
    /// </summary>
    public string description { get { return name; } }
    public string displayDescription { get { return descriptionOfItem; } }
    public string descriptionOfItem { get { return _descriptionOfItem; } }
    public string shortDisplayName { get { return _shortDisplayName; } }

    // used to decide between "a home" or "some tea" or "a set of chopsticks" or "an ass" def determined this from looking at usages
    public string article { get { return _article; } }
    public bool isPlural { get { return _isPlural; } }
    public IItemSaleStats stats { get { return _stats; } }
    public ItemType type { get { return _type; } }
    /// <summary>
    /// Example: an item named "tea" gives `PathCombine("Items", "tea@2x")`.
    /// </summary>
    public string iconPath { get { return Utils.Resource.PathCombine( kItemIconsFolder, name + "@2x" ); } }

    public Sprite icon
    {
      get
      {
        // If `Resources.Load` finds nothing, `_icon` stays null, so the load is attempted again on
        // every later access.
        if( _icon == null )
        {
          _icon = LoadIcon();
        }

        return _icon;
      }
    }
    /// <summary>
    /// Precious, Story and Timetable items count as unique; every other type does not.
    /// </summary>
    public bool uniqueItem { get { return type == ItemType.Precious || type == ItemType.Story || type == ItemType.Timetable; } }

    public string timetableRegionText { get { return _timetableRegionText; } }
    public int inLondonMarketOnPlaythrough { get { return _inLondonMarketOnPlaythrough; } }
    public bool inLondonMarketOnAllPlaythroughs { get { return inLondonMarketOnPlaythrough == -1; } }
    /// <summary>
    /// Returns true for any continent when no continent list was given.
    /// </summary>
    public bool CanBePurchasedInContinent( string continent ) { if( _purchaseContinents != null ) return _purchaseContinents.Contains(continent); else return true; }

    public ReadOnlyCollection<string> hardCodedPurchaseMarkets { get { return _hardCodedPurchaseMarkets; } }
    public ReadOnlyCollection<string> hardCodedSaleMarkets { get { return _hardCodedSaleMarkets; } }
    
    
    /// <summary>
    /// Computed on each access from `nameOfSet` through the owner's `itemSets`; nothing is cached
    /// here.
    /// </summary>
    public IItemSet set { get { return _owner.FindItemSetForItem(this); } }
    public string nameOfSet { get { return _nameOfSet; } }
    
    
    public bool canBeUsed { get { return _canBeUsed; } }
    public ReadOnlyCollection<string> npcTypes { get { return _npcTypes; } }
    public string dialogueToUseWithNPC { get { return _dialogueToUseWithNPC; } }
    public int healthBoostInConversationWithFogg { get { return _healthBoostInConversationWithFogg; } }
    
    /// <summary>
    /// Returns true if the character's tags share at least one entry with `npcTypes`, and false if
    /// the item has no NPC usage. Example: `npcTypes` {"sailor","merchant"} and tags {"merchant"}
    /// give an intersection of 1, so the result is true.
    /// </summary>
    public bool DoesItemWorkOnCharacterWithCharacteristics( ReadOnlyCollection<string> tags )
    {
      if( npcTypes == null )
        return false;

      // Works on a copy so that `IntersectWith` does not change `npcTypes`.
      var intersection = new HashSet<string>(npcTypes);
      intersection.IntersectWith(tags);


      return intersection.Count > 0;
    }

    public bool isConsumedByNPC { get { return _isConsumedByNPC; } }
    /// <summary>
    /// Items without a usage block never qualify. An item with no condition works on any journey;
    /// otherwise the journey's tags must contain that exact condition string.
    /// </summary>
    public bool IsUseableOnJourney( IJourneyInfo journey )
    {
      if( !canBeUsed )
        return false;

      if( _necessaryCondition == null )
      {
        return true;
      }
      else if( journey.info.tags.Contains(_necessaryCondition ) )
      {
        return true;
      }

      return false;
    }

    public string SaleMarketForItem( string purchaseCityName )
    {
      return null;
    }

    /// <summary>
    /// Any string that `TryParseEnum` rejects, which includes a missing type, falls back to
    /// `Social`.
    /// </summary>
    ItemType GetTypeFromTypeString( string typeString )
    {
      ItemType type;
      if( Enum.TryParseEnum<ItemType>( typeString, out type ) )
      {
        return type;
      }
      else
      {
        return ItemType.Social;
      }
    }
    
    Sprite LoadIcon()
    {
      // `Resources.Load` returns null when no sprite exists at the path.
      Sprite sprite = Resources.Load<Sprite>( iconPath );
      return sprite;
    }
  }

  
}
