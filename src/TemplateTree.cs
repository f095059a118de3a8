/*
 * Wraps an observable concurrent dictionary so it can be bound as a collection of values while
 * still offering the full dictionary API. Dictionary members delegate to the inner instance.
 * Property-change subscriptions are forwarded straight to that instance, while its
 * collection-change events pass through a translator that turns key/value pairs into plain values
 * before this class raises CollectionChanged. Enumerating through IEnumerable<TValue> or the
 * non-generic IEnumerable yields values, whereas the public generic GetEnumerator yields pairs.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace IxdaRex
{
    public class TemplateTree<TKey, TValue> : IEnumerable<TValue>, IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds all the data; it is created in the constructor and never replaced.
        /// </summary>
        private readonly ObservableConcurrentDictionary<TKey, TValue> dictionary;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Handlers are attached to the inner dictionary, so the sender they receive is that
        /// dictionary, not this wrapper.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add {
                dictionary.PropertyChanged += value;
            }

            remove {
                dictionary.PropertyChanged -= value;
            }
        }

        public TemplateTree()
        {
            dictionary = new ObservableConcurrentDictionary<TKey, TValue>();
            // Without this subscription CollectionChanged would never fire, because nothing else
            // raises it.
            dictionary.CollectionChanged += OnDictionaryCollectionChanged;
        }

        /// <summary>
        /// Add and Remove events are rewritten only when every item is a KeyValuePair&lt;TKey,
        /// TValue&gt;. For example, two added pairs become a list of their two values. A mix of
        /// pairs and other objects, or a null item list, is forwarded unchanged, as are all other
        /// actions such as Replace and Reset.
        /// </summary>
        private void OnDictionaryCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var ea = e;

            switch (e.Action) {
                case NotifyCollectionChangedAction.Add: {
                    var newItems = e.NewItems?.OfType<KeyValuePair<TKey, TValue>>().ToList();

                    if (newItems != null && newItems.Count == e.NewItems.Count)
                        ea = new NotifyCollectionChangedEventArgs(e.Action, (System.Collections.IList)newItems.Select(w => w.Value).ToList());

                    break;
                }

                case NotifyCollectionChangedAction.Remove: {
                    var oldItems = e.OldItems?.OfType<KeyValuePair<TKey, TValue>>().ToList();

                    if (oldItems != null && oldItems.Count == e.OldItems.Count)
                        ea = new NotifyCollectionChangedEventArgs(e.Action, (System.Collections.IList)oldItems.Select(w => w.Value).ToList());

                    break;
                }
            }

            // The sender passed on is still the inner dictionary.
            CollectionChanged?.Invoke(sender, ea);
        }

        IEnumerator<TValue> System.Collections.Generic.IEnumerable<TValue>.
        GetEnumerator()
        {
            return dictionary.Values.GetEnumerator();
        }

        /// <summary>
        /// Adds or updates. If the key exists, updateValue receives the key and the current value,
        /// and its result is stored; otherwise value is stored and updateValue is not called. For
        /// example, a key holding 3 with (k, v) =&gt; v + 1 ends up holding 4.
        /// </summary>
        public void ExtractDomain(TKey key, TValue value, Func<TKey, TValue, TValue> updateValue)
        {
            if (this.dictionary.ContainsKey(key)) {
                    var updated = updateValue.Invoke(key, this.dictionary[key]);

                    this.dictionary[key] = updated;
            } else {
                    this.dictionary.Add(key, value);
            }
        }

        #region IDictionary<TKey, TValue> Members

        public TValue this[TKey key]
        {
            get {
                return dictionary[key];
            }

            set {
                dictionary[key] = value;
            }
        }

        public int Count => ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Count;

        public bool IsReadOnly => ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).IsReadOnly;

        public ICollection<TKey> Keys => dictionary.Keys;

        public ICollection<TValue> Values => dictionary.Values;

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            ((IDictionary<TKey, TValue>)dictionary).Add(item);
        }

        public void Add(TKey key, TValue value)
        {
            dictionary.Add(key, value);
        }

        public void Clear()
        {
            ((IDictionary<TKey, TValue>)dictionary).Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return ((IDictionary<TKey, TValue>)dictionary).Contains(item);
        }

        public bool ContainsKey(TKey key)
        {
            return dictionary.ContainsKey(key);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            ((IDictionary<TKey, TValue>)dictionary).CopyTo(array, arrayIndex);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return ((IDictionary<TKey, TValue>)dictionary).GetEnumerator();
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            return ((IDictionary<TKey, TValue>)dictionary).Remove(item);
        }

        public bool Remove(TKey key)
        {
            return dictionary.Remove(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return dictionary.TryGetValue(key, out value);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return dictionary.Values.GetEnumerator();
        }

        #endregion
    }
}
