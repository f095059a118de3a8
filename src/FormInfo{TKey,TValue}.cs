/*
 * Wraps an ObservableConcurrentDictionary as a full IDictionary and re-raises its change
 * notifications in terms of values. Add and Remove events from the inner dictionary carry
 * key/value pairs, and OnItemsChanged rebuilds them as lists of values before raising this class's
 * own CollectionChanged. Other actions are forwarded as they are. PropertyChanged is not relayed,
 * because subscriptions attach to the inner dictionary itself.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace IxdaRex
{
    public class FormInfo<TKey, TValue> : IEnumerable<TValue>, IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged

    {
        /// <summary>
        /// Single backing store that every member delegates to; the constructor subscribes to its
        /// CollectionChanged so its events reach this class's listeners.
        /// </summary>
        private readonly ObservableConcurrentDictionary<TKey, TValue> items;
        public FormInfo()
        {
            items = new ObservableConcurrentDictionary<TKey, TValue>();
            items.CollectionChanged += OnItemsChanged;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { items.PropertyChanged += value; }
            remove { items.PropertyChanged -= value; }
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Starts as the original args, so Replace, Move and Reset reach listeners untouched.
            var args = e;
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Cast throws InvalidCastException if the inner items are not KeyValuePair.
                // Example: adding key 5 with value "a" arrives with NewItems [(5, "a")], and
                // listeners here receive ["a"]. The rebuilt args carry no starting index, since
                // this constructor leaves it at -1.
                var added = e.NewItems?.Cast<KeyValuePair<TKey, TValue>>();
                if (added != null)
                    args = new NotifyCollectionChangedEventArgs(e.Action,
                        added.Select(pair => pair.Value).ToList());
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var removed = e.OldItems?.Cast<KeyValuePair<TKey, TValue>>();
                if (removed != null)
                    args = new NotifyCollectionChangedEventArgs(e.Action,
                        removed.Select(pair => pair.Value).ToList());
            }

            // Passes on the sender the inner dictionary supplied, not this wrapper.
            CollectionChanged?.Invoke(sender, args);
        }

        /// <summary>
        /// Used when the object is viewed as IEnumerable&lt;TValue&gt;, and yields only values, in
        /// the inner Values order.
        /// </summary>
        IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
        {
            return items.Values.GetEnumerator();
        }
        /// <summary>
        /// Add-or-update. If the key exists, the stored value becomes update(key, current) and
        /// value is ignored; otherwise value is added and update is never called. Example: key
        /// holding 3 with update (k, v) =&gt; v + 1 stores 4.
        /// </summary>
        public void JoinEmulator(TKey key, TValue value, System.Func<TKey, TValue, TValue> update)
        {
            if (this.items.ContainsKey(key))
            {
                var updated = update(key, this.items[key]);
                this.items[key] = updated;
            }
            else
            {
                this.items.Add(key, value);
            }
        }

        public TValue this[TKey key]
        {
            get { return items[key]; }
            set { items[key] = value; }
        }

        /// <summary>
        /// Count and IsReadOnly are read through the inner dictionary's ICollection of key/value
        /// pairs.
        /// </summary>
        public int Count => ((ICollection<KeyValuePair<TKey, TValue>>)items).Count;

        public bool IsReadOnly => ((ICollection<KeyValuePair<TKey, TValue>>)items).IsReadOnly;

        public ICollection<TKey> Keys => items.Keys;

        public ICollection<TValue> Values => items.Values;
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)items).Add(item);
        }

        public void Add(TKey key, TValue value)
        {
            items.Add(key, value);
        }

        public void Clear()
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)items).Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)items).Contains(item);
        }

        public bool ContainsKey(TKey key)
        {
            return items.ContainsKey(key);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<TKey, TValue>>)items).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// This public method is the one foreach binds to on a FormInfo-typed variable, so that
        /// loop yields key/value pairs, unlike the two explicit enumerators, which yield values.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<TKey, TValue>>)items).GetEnumerator();
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            return ((ICollection<KeyValuePair<TKey, TValue>>)items).Remove(item);
        }

        public bool Remove(TKey key)
        {
            return items.Remove(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return items.TryGetValue(key, out value);
        }

        /// <summary>
        /// Non-generic enumeration, which consumers typed only as IEnumerable use, also yields
        /// values rather than pairs.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.Values.GetEnumerator();
        }
    }
}
