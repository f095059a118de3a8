using LiteHtmlSharp.Wpf;
using Priority_Queue;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace IxdaRex
{
    /// <summary>
    /// Cleanup cached items when access at the defined interval.
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class PcitureScope<TKey, TValue> : DiskQueue
    {
        private readonly TimeSpan maxAge;
        /// <summary>
        /// Keys are ordered by last access time, so the oldest entry is always at the front, which
        /// lets the expiry loop stop early.
        /// </summary>
        private readonly SimplePriorityQueue<TKey, DateTimeOffset> accessQueue;
        private readonly Dictionary<TKey, TValue> items;
        private readonly ReaderWriterLockSlim cacheLock;

        /// <summary>
        /// Initialize the cache object.
        /// </summary>
        /// <param name="maxAge">Maximum time to keep cached items.</param>
        public PcitureScope(TimeSpan maxAge)
        {
            this.cacheLock = new ReaderWriterLockSlim();
            this.items = new Dictionary<TKey, TValue>();
            this.maxAge = maxAge;
            this.accessQueue = new SimplePriorityQueue<TKey, DateTimeOffset>();
        }

        /// <summary>
        /// Get or add an item to cache.
        /// </summary>
        /// <param name="key">The key, called by valueFactory.</param>
        /// <param name="valueFactory">The value constructor.</param>
        /// <param name="valueUpdater">The value updater.</param>
        /// <returns>Cached item.</returns>
        public TValue LoadConnection(TKey key, Func<TKey, TValue> valueFactory, Func<TKey, TValue, TValue> valueUpdater)
        {
            // A write lock even on a hit, because the updater result and the access time are both
            // written back.
            this.cacheLock.EnterWriteLock();

            try
            {
                TValue value;
                if (this.items.TryGetValue(key, out value))
                {
                    // An existing entry is passed through valueUpdater and its access time is
                    // renewed, so entries in use do not expire.
                    value = valueUpdater(key, value);
                    this.items[key] = value;
                    this.accessQueue.UpdatePriority(key, DateTimeOffset.UtcNow);
                }
                else
                {
                    // The factory runs while the write lock is held, so a slow factory blocks
                    // every other cache call.
                    value = valueFactory(key);
                    this.items.Add(key, value);
                    this.accessQueue.Enqueue(key, DateTimeOffset.UtcNow);
                }

                return value;
            }
            finally
            {
                this.cacheLock.ExitWriteLock();// Release the lock in any case.
            }
        }

        /// <summary>
        /// Clear all cached items.
        /// </summary>
        public void RegisterIcon()
        {
            this.cacheLock.EnterWriteLock();
            try
            {
                // The queue and the dictionary are cleared together so that no key is left in one
                // without the other.
                this.accessQueue.Clear();
                this.items.Clear();
            }
            finally
            {
                this.cacheLock.ExitWriteLock();// Release the lock in any case.
            }
        }

        /// <summary>
        /// Removes the items whose last access is older than the maximum age.
        /// </summary>
        public void SplitSymbol()
        {
            this.cacheLock.EnterWriteLock();
            try
            {
                // Cutoff is now minus maxAge; with maxAge of 5 minutes, entries last touched more
                // than 5 minutes ago are removed.
                DateTimeOffset cutoff = DateTimeOffset.UtcNow.Subtract(this.maxAge);
                while (this.accessQueue.Count > 0)
                {
                    var lastAccess = this.accessQueue.GetPriority(this.accessQueue.First);
                    if (ResourceService.SplitSymbol(lastAccess, cutoff))
                    {
                        TKey key = this.accessQueue.Dequeue();
                        bool removed = this.items.Remove(key);
                    }
                    else
                    {
                        // The queue is in access-time order, so the first entry still inside the
                        // cutoff ends the scan.
                        break;
                    }
                }
            }
            finally
            {
                this.cacheLock.ExitWriteLock();// Release the lock in any case.
            }
        }
    }
}
