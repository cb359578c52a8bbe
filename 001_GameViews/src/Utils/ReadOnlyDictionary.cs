/*
 * Gives read access to a dictionary through IDictionary while refusing changes: each reading
 * member forwards to the wrapped dictionary, and each adding, removing or setting member throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public static partial class Utils
{
    /// <summary>
    /// A read-only view of a dictionary (made by AsReadOnly()): it follows the dictionary it wraps,
    /// and every change through it throws NotSupportedException.
    /// </summary>
    public class ReadOnlyDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Keeps the dictionary it was given rather than a copy, so changes made to that dictionary
        /// show through this view.
        /// </summary>
        readonly IDictionary<TKey, TValue> _dictionary;

        public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary)
        {
            _dictionary = dictionary;
        }

        public TValue this[TKey key]
        {
            // A missing key fails the same way it does in the wrapped dictionary.
            get { return _dictionary[key]; }
            set { throw ReadOnlyException(); }
        }

        /// <summary>
        /// These are whatever collections the wrapped dictionary returns, not copies.
        /// </summary>
        public ICollection<TKey> Keys { get { return _dictionary.Keys; } }
        public ICollection<TValue> Values { get { return _dictionary.Values; } }
        public int Count { get { return _dictionary.Count; } }
        public bool IsReadOnly { get { return true; } }

        public bool ContainsKey(TKey key) { return _dictionary.ContainsKey(key); }
        public bool TryGetValue(TKey key, out TValue value) { return _dictionary.TryGetValue(key, out value); }
        public bool Contains(KeyValuePair<TKey, TValue> item) { return _dictionary.Contains(item); }
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) { _dictionary.CopyTo(array, arrayIndex); }
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() { return _dictionary.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public void Add(TKey key, TValue value) { throw ReadOnlyException(); }
        public void Add(KeyValuePair<TKey, TValue> item) { throw ReadOnlyException(); }
        public bool Remove(TKey key) { throw ReadOnlyException(); }
        public bool Remove(KeyValuePair<TKey, TValue> item) { throw ReadOnlyException(); }
        public void Clear() { throw ReadOnlyException(); }

        /// <summary>
        /// Returning the exception lets members write 'throw ReadOnlyException()', so Remove needs
        /// no return statement and all of them share one message.
        /// </summary>
        static Exception ReadOnlyException()
        {
            return new NotSupportedException("The dictionary is read-only.");
        }
    }
}
