/*
 * Holds one item's base sale figures read from its "stats" JSON: a base price stored as a
 * `MoneyValue` in pence, a base quantity and a size. All values are set once in the constructor.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace GameResources.Items
{
  public class ItemSaleStats : IItemSaleStats
  {
    private IItem _owner;
    private GameData.MoneyValue _basePrice;
    private int _baseQuantity;
    private int _size;


    public ItemSaleStats( IItem owner, JToken statsData )
    {
      _owner			   = owner;
      // The JSON price is an integer number of pence; for example, a "basePrice" of 250 becomes
      // `MoneyValue.ForPence(250)`.
      _basePrice		 = GameData.MoneyValue.ForPence( statsData.ChildAsObject<int>("basePrice") );
      _baseQuantity  = statsData.ChildAsObject<int>( "baseQuantity" );
      _size 		 	   = statsData.ChildAsObject<int>( "size" );
    }

    public IItem owner { get{ return _owner; } }                                              
    public GameData.MoneyValue basePrice { get{ return _basePrice; } }
    public int baseQuantity { get{ return _baseQuantity; } }
    public int size { get { return _size; } }
  }
}
