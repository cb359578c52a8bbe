/*
 * Adds up stats.size over every item in a collection, returning 0 when it is empty.
 */
using System.Collections.Generic;
using GameResources.Items;
using GameResources.MapData;

namespace GameData
{
	public static class ItemsUtils
	{
	    public static int SumOfSizesOf( ICollection< IItem > items )
	    {
	        int retVal = 0;
	        foreach ( IItem item in items )
	        {
	            retVal += item.stats.size;
	        }
	        return retVal;
	    }
	}
}
