/*
 * Copies the items into a new list and returns its read-only wrapper.
 */
using System.Collections.Generic;

public static partial class Utils
{
    public static class List
    {
        public static IList<T> CreateReadOnly<T>(params T[] items)
        {
            return new List<T>(items).AsReadOnly();
        }
    }
}
