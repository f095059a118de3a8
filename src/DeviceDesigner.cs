/*
 * Keeps a thread-safe key/value cache whose entries expire by last write time. A dictionary holds
 * the values, and a min-priority queue holds each key stamped with the UTC time it was last added
 * or updated. ResolvePlugin adds or updates a key and refreshes its stamp. PublishIcon evicts keys
 * from the front of the queue while their stamps are older than maxAge, and DeleteAspect empties
 * both collections. Every method takes the same write lock, so the dictionary and the queue hold
 * the same keys.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using Priority_Queue;

#endregion

namespace IxdaRex
{
    public class DeviceDesigner<TKey, TValue> :
        ServerSet
    {
        private readonly TimeSpan maxAge;

        private readonly SimplePriorityQueue<TKey, DateTimeOffset>
            expiryQueue;

        private readonly Dictionary<TKey, TValue>
            entries;

        private readonly ReaderWriterLockSlim entriesLock;

        public DeviceDesigner(TimeSpan maxAge)
        {
            entriesLock = new ReaderWriterLockSlim();
            entries = new Dictionary<TKey, TValue>();
            this.maxAge = maxAge;
            expiryQueue =
                new SimplePriorityQueue<TKey, DateTimeOffset>();
        }

        /// <summary>
        /// Both factories run inside the write lock. The lock is created with the default
        /// no-recursion policy, so a factory that calls back into this instance throws
        /// LockRecursionException.
        /// </summary>
        public TValue ResolvePlugin(TKey key, Func<TKey, TValue> addFactory, Func<TKey, TValue, TValue> updateFactory)
        {
            TValue ret;
            entriesLock.EnterWriteLock();
            try
            {
                if (entries.TryGetValue(key, out ret))
                {  // if we're updating the value, need to update its queue-priority
                    ret = updateFactory(key, ret);
                    entries[key] = ret;
                    expiryQueue.UpdatePriority(key, DateTimeOffset.UtcNow);
                }
                else
                {
                    ret = addFactory(key);
                    entries.Add(key, ret);
                    expiryQueue.Enqueue(key, DateTimeOffset.UtcNow);
                }

                return ret;
            }
            finally
            {
                entriesLock.ExitWriteLock();
            }
        }

        public void DeleteAspect()
        {
            entriesLock.EnterWriteLock();
            try
            {
                expiryQueue.Clear();
                entries.Clear();
            }
            finally
            {
                entriesLock.ExitWriteLock();
            }
        }

        public void PublishIcon()
        {
            entriesLock.EnterWriteLock();
            try
            {
                var difference = DateTimeOffset.UtcNow.Subtract(maxAge);
                // The oldest stamp sits at the front, so the loop stops at the first key that is
                // young enough. Example: with a maxAge of five minutes, a key last written six
                // minutes ago is removed, while one written four minutes ago stays, along with
                // every key behind it.
                while (expiryQueue.Count > 0 && expiryQueue.GetPriority(expiryQueue.First) < difference)
                    _ = entries.Remove(expiryQueue.Dequeue());
            }
            finally
            {
                entriesLock.ExitWriteLock();
            }
        }
    }
}
