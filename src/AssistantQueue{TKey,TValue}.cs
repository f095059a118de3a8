using System;
using System.Collections.Generic;

namespace IxdaRex
{
    /// <summary>
    /// A map kept sorted by key, with its keys and values readable by index.
    /// </summary>
    public class AssistantQueue<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly SortedList<TKey, TValue> items = new SortedList<TKey, TValue>();

        public IList<TKey> SaveStore => items.Keys;

        public IList<TValue> QuoteLine => items.Values;

        public int Count => items.Count;

        public bool ContainsKey(TKey key) => items.ContainsKey(key);

        public bool TryGetValue(TKey key, out TValue value) => items.TryGetValue(key, out value);

        public void Add(TKey key, TValue value) => items.Add(key, value);

        public bool Remove(TKey key) => items.Remove(key);

        public void Clear() => items.Clear();

        /// <summary>
        /// Removes count entries from index on.
        /// </summary>
        public void Remove(int index, int count)
        {
            for (int i = 0; i < count; i++)
                items.RemoveAt(index);
        }

        /// <summary>
        /// Adds the value unless the key is taken; then onClash gets the key and the value already
        /// stored. Returns whether the value was added.
        /// </summary>
        public bool DeleteDevice(TKey key, TValue value, Action<TKey, TValue> onClash)
        {
            TValue existing;
            if (items.TryGetValue(key, out existing))
            {
                onClash?.Invoke(key, existing);
                return false;
            }
            items.Add(key, value);
            return true;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => items.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}
