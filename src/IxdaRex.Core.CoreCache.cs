/*
 * Keyed cache with sliding expiry. Every insert or update stamps the key with the current UTC time
 * in a priority queue. ReduceMethod then evicts keys whose last stamp is older than lifetime, and
 * UpdateMemory empties the cache. Every operation takes the same write lock, so calls run one at a
 * time.
 */
namespace IxdaRex {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Priority_Queue;

    public class ViewToken<TKey, TValue> : ServerInfo {
        public ViewToken(TimeSpan lifetime) {
            this.lifetime = lifetime;
            expiryQueue = new SimplePriorityQueue<TKey, DateTimeOffset>();
        }

        /// <summary>
        /// Get-or-add that also refreshes: a missing key is built by initializeFunction, and an
        /// existing value is replaced by updater's result. Either way the key's timestamp becomes
        /// now, restarting its lifetime. Both delegates run while the write lock is held, and the
        /// lock allows no recursion, so they must not call back into this cache.
        /// </summary>
        public TValue UncheckGroup(TKey key, Func<TKey, TValue> initializeFunction,
            Func<TKey, TValue, TValue> updater) {
            itemsLock.EnterWriteLock();
            try {
                if (items.TryGetValue(key, out var item) == false) {
                    item = initializeFunction.Invoke(key);
                    items.Add(key, item);
                    expiryQueue.Enqueue(key, DateTimeOffset.UtcNow);
                } else {
                    item = updater.Invoke(key, item);
                    items[key] = item;
                    expiryQueue.UpdatePriority(key, DateTimeOffset.UtcNow);
                }

                return item;
            } finally {
                itemsLock.ExitWriteLock();
            }
        }

        public void UpdateMemory() {
            itemsLock.EnterWriteLock();
            try {
                // The queue and the dictionary are cleared together so that they keep holding the
                // same keys.
                expiryQueue.Clear();
                items.Clear();
            } finally {
                itemsLock.ExitWriteLock();
            }
        }

        /// <summary>
        ///     Compacts the cache by removing all expired items from the cache.
        /// </summary>
        public void ReduceMethod() {
            itemsLock.EnterWriteLock();
            try {
                var expiredTime = DateTimeOffset.UtcNow.Subtract(lifetime);
                // The queue yields the oldest stamp first, so the loop stops at the first key that
                // is still fresh. With a lifetime of 10 minutes, a key last touched 11 minutes ago
                // is removed, and one touched 9 minutes ago ends the loop.
                while (expiryQueue.Count > 0 && expiryQueue.GetPriority(expiryQueue.First) < expiredTime) {
                    var expiredItem = expiryQueue.Dequeue();
                    var ignore = items.Remove(expiredItem);
                }
            } finally {
                itemsLock.ExitWriteLock();
            }
        }

        /// <summary>
        ///     The amount of time items can survive in the index, so long as they are continually accessed.
        /// </summary>
        private readonly TimeSpan lifetime;

        /// <summary>
        /// Holds the same keys as items, ordered by last access time. Keys are added, refreshed,
        /// removed and cleared in step with the dictionary.
        /// </summary>
        private readonly SimplePriorityQueue<TKey, DateTimeOffset> expiryQueue;

        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();
        private readonly System.Threading.ReaderWriterLockSlim itemsLock = new System.Threading.ReaderWriterLockSlim();
    }
}
