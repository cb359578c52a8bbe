using System.Collections.Generic;

/// <summary>
/// Extension methods on collections.
/// </summary>
public static class CollectionX
{
    public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
    {
        return collection == null || collection.Count == 0;
    }

    public static bool IsIndexValid<T>(this ICollection<T> collection, int index)
    {
        return index >= 0 && index < collection.Count;
    }

    /// <summary>The index of the item, or -1.</summary>
    public static int FindIndex<T>(this IList<T> list, T item)
    {
        return list.IndexOf(item);
    }

    /// <summary>The index wrapped into the list, so one past the end is 0.</summary>
    public static int GetLoopingIndex<T>(this ICollection<T> collection, int index)
    {
        return Utils.Maths.Wrap(index, 0, collection.Count);
    }

    /// <summary>The item at the index wrapped into the list.</summary>
    public static T GetRepeating<T>(this IList<T> list, int index)
    {
        return list[list.GetLoopingIndex(index)];
    }

    public static T GetRandomItem<T>(this IList<T> list)
    {
        return list[Utils.Random.RandomInt(0, list.Count)];
    }

    /// <summary>Puts the items in a random order (Fisher-Yates).</summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; --i)
            list.Swap(i, Utils.Random.RandomInt(0, i + 1));
    }

    public static void Swap<T>(this IList<T> list, int i, int j)
    {
        T temp = list[i];
        list[i] = list[j];
        list[j] = temp;
    }

    public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
    {
        foreach (T item in items)
            list.Add(item);
    }

    /// <summary>A new list holding the same items.</summary>
    public static List<T> CopyShallow<T>(this IEnumerable<T> items)
    {
        return new List<T>(items);
    }

    public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
    {
        TValue value;
        return dictionary.TryGetValue(key, out value) ? value : default(TValue);
    }

    public static Utils.ReadOnlyDictionary<TKey, TValue> AsReadOnly<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
    {
        return new Utils.ReadOnlyDictionary<TKey, TValue>(dictionary);
    }

    /// <summary>The entries of dictionary that baseDictionary lacks or holds a different value for.</summary>
    public static IDictionary<TKey, TValue> DictionaryOfAdditionsFromBase<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> baseDictionary)
    {
        var additions = new Dictionary<TKey, TValue>();
        foreach (var entry in dictionary)
        {
            TValue baseValue;
            if (!baseDictionary.TryGetValue(entry.Key, out baseValue) || !Equals(baseValue, entry.Value))
                additions[entry.Key] = entry.Value;
        }
        return additions;
    }
}
