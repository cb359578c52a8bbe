/*
 * Represents a named group of items read from the "sets" JSON. It holds display text, whether the
 * set affects health or bribes, the journey tag conditions for each effect, and a health effect
 * scale. Members are gathered once in the constructor from the owning `ItemData`, by matching each
 * item's "partOfSet" to this set's name. `ValidForPurpose` checks only the effect flags, while
 * `ValidForJourneyAndPurpose` checks only whether the journey's tags overlap the purpose's
 * condition list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using GameResources.MapData;

namespace GameResources.Items
{
	public class ItemSet : IItemSet
	{
    public IItemData owner { get { return _owner; } }
    public string name { get { return _name; } }
    public string displayName { get { return _displayName; } }
    public ReadOnlyCollection<IItem> items { get { return _items; } }
    public string descriptionOfSet { get { return _descriptionOfSet; } }

    /// <summary>
    /// Expects a non-empty bribe condition list whenever "effectBribes" is true, because index 0 is
    /// read as soon as the flag passes. The health version below has the same requirement.
    /// </summary>
    public string conditionWithPrimaryBribeEffect { get{ return ValidForPurpose( ItemPurpose.Bribe ) ? _bribeConditions[0] : null; } }
    public string conditionWithPrimaryHealthEffect { get{ return ValidForPurpose( ItemPurpose.Health ) ? _healthConditions[0] : null; } }

    /// <summary>
    /// Example: journey tags {"desert","camel"} with health conditions ["desert"] give an
    /// intersection of 1, so the result is true for `Health`. The effect flags play no part in this
    /// check.
    /// </summary>
    public bool ValidForJourneyAndPurpose( IJourneyInfo journey, ItemPurpose purpose )
    {
      // Copies the journey's tags so that `IntersectWith` leaves the originals untouched.
      var journeyTags = new HashSet<string>(journey.info.tags);
      List<string> conditions = null;

      if( purpose == ItemPurpose.Bribe ) { conditions = _bribeConditions; }
      else if( purpose == ItemPurpose.Health ) { conditions = _healthConditions; }

      // This covers purposes other than `Bribe` and `Health`, and sets whose JSON lacked the
      // matching condition block.
      if( conditions == null )
        return false;

      journeyTags.IntersectWith(conditions);

      return journeyTags.Count > 0;
    }

    public bool ValidForPurpose( ItemPurpose purpose )
    {
      if( purpose == ItemPurpose.Health )
      {
        return _doesAffectHealth;
      }
      else if( purpose == ItemPurpose.Bribe )
      {
        return _doesAffectBribe;
      }

      // Any purpose other than `Health` or `Bribe` returns false.
      return false;
    }

    /// <summary>
    /// Reports only the health effect scale, which is 0 when there is no "healthBoostOnJourneys"
    /// block.
    /// </summary>
    public int scaleOfEffect { get { return _scaleOfHealthEffect; } }

    ItemData _owner;

    string               _name;
    string               _displayName;
    string               _descriptionOfSet;
    ReadOnlyCollection<IItem>	_items;

    bool                _doesAffectHealth;
    bool                _doesAffectBribe;
    List<string>        _bribeConditions;
    List<string>        _healthConditions;
    int                 _scaleOfHealthEffect;

    public ItemSet( ItemData owner, string name, JToken itemSetData )
		{
			_owner	= owner;
			_name	= name;

      _displayName      = itemSetData.ChildAsObject<string>( "setDisplayName" );
      _descriptionOfSet = itemSetData.ChildAsObject<string>( "descriptionOfSet" );

      _doesAffectHealth     = itemSetData.ChildAsObject<bool>( "effectHealth" );
      _doesAffectBribe      = itemSetData.ChildAsObject<bool>( "effectBribes" );
      
      var bribeUsageData    = itemSetData["bribeBoostOnJourneys"];
      var healthUsageData   = itemSetData["healthBoostOnJourneys"];

      // Each condition list stays null when its JSON block is absent, which
      // `ValidForJourneyAndPurpose` treats as false.
      if( bribeUsageData != null )
        _bribeConditions      = bribeUsageData.ChildAsObject<List<string>>( "condition" );

      if( healthUsageData != null )
      {
        _healthConditions     = healthUsageData.ChildAsObject<List<string>>( "condition" );
        _scaleOfHealthEffect  = healthUsageData.ChildAsObject<int>( "scaleOfEffect" );
      }

			// A snapshot taken at construction, so the owner's items must already be loaded; items
			// added later are not reflected.
			_items = owner.FindItemsInSet(this).AsReadOnly();
		}
	}
}
