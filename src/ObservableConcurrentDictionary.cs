using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace IxdaRex
{
    /// <summary>
    /// A thread-safe dictionary that reports its changes: each added or removed entry as a
    /// key/value pair in the collection-changed event, and Count, Keys and Values as changed
    /// properties. The value-list wrappers (ObservableConcurrentTaggedList, FormInfo,
    /// TemplateTree) turn the pairs into values.
    /// </summary>
    public class ObservableConcurrentDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly ConcurrentDictionary<TKey, TValue> dictionary = new ConcurrentDictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public TValue this[TKey key]
        {
            get { return dictionary[key]; }
            set
            {
                if (dictionary.TryGetValue(key, out TValue old))
                {
                    dictionary[key] = value;
                    Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                        new List<KeyValuePair<TKey, TValue>> { new KeyValuePair<TKey, TValue>(key, value) },
                        new List<KeyValuePair<TKey, TValue>> { new KeyValuePair<TKey, TValue>(key, old) }));
                }
                else
                {
                    Add(key, value);
                }
            }
        }

        public ICollection<TKey> Keys => dictionary.Keys;

        public ICollection<TValue> Values => dictionary.Values;

        int ICollection<KeyValuePair<TKey, TValue>>.Count => dictionary.Count;

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly => false;

        public void Add(TKey key, TValue value)
        {
            ((IDictionary<TKey, TValue>)dictionary).Add(key, value);
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                new List<KeyValuePair<TKey, TValue>> { new KeyValuePair<TKey, TValue>(key, value) }));
        }

        public bool ContainsKey(TKey key) => dictionary.ContainsKey(key);

        public bool Remove(TKey key)
        {
            if (!dictionary.TryRemove(key, out TValue value))
                return false;
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                new List<KeyValuePair<TKey, TValue>> { new KeyValuePair<TKey, TValue>(key, value) }));
            return true;
        }

        public bool TryGetValue(TKey key, out TValue value) => dictionary.TryGetValue(key, out value);

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

        void ICollection<KeyValuePair<TKey, TValue>>.Clear()
        {
            dictionary.Clear();
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Contains(item);

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).CopyTo(array, arrayIndex);

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            if (!((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Remove(item))
                return false;
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove,
                new List<KeyValuePair<TKey, TValue>> { item }));
            return true;
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => dictionary.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => dictionary.GetEnumerator();

        private void Notify(NotifyCollectionChangedEventArgs args)
        {
            CollectionChanged?.Invoke(this, args);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Keys"));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Values"));
        }
    }
}
