/*
 * Adds up `stats.size` across a collection of items; an empty collection gives 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameResources.Items
{
  public static class ItemUtils
  {
    public static int SumOfSizesOf<ItemT>( ICollection<ItemT> items ) where ItemT : IItem
    {
      var result = 0;

      foreach( var item in items )
      {
        result += item.stats.size;
      }

      return result;
    }
  }
}
