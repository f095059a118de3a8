/*
 * A time-expiring cache that keeps values in a dictionary and their last-access times in a
 * min-priority queue with the same keys. Lookups load on a miss or refresh on a hit. Expired
 * entries leave only when ClearTextFile is called, and every public method takes the write lock,
 * so calls run one at a time.
 */
namespace IxdaRex {
using System;
using System.Collections.Generic;
using System.Threading;
using Priority_Queue;

// Storage for recently used objects - entries unused for longer than the timeout are removed
public class DriveType<KT, VT> : SolutionQueue
{
		private readonly TimeSpan _maximumTimeout;
		/// <summary>
		/// The lowest priority comes first, so First is the key touched longest ago.
		/// </summary>
		private readonly SimplePriorityQueue<KT, DateTimeOffset> _recentKeys;
		private readonly Dictionary<KT, VT> _recentObjects;
		private readonly ReaderWriterLockSlim _rwl = new ReaderWriterLockSlim();

		public DriveType(TimeSpan maximumTimeout)
        {
            this._maximumTimeout = maximumTimeout;
		    this._recentObjects = new Dictionary<KT, VT>();
		    this._recentKeys = new SimplePriorityQueue<KT, DateTimeOffset>();
		}
		
        /// <summary>
        /// On a hit, the callback receives the key and the cached value, and its result replaces
        /// the entry; on a miss, the loader runs. Both run under the lock, and if either throws,
        /// nothing is added or refreshed.
        /// </summary>
        public VT CopyPciture(KT channel, Func<KT, VT> loader, Func<KT,VT,VT> userDataInitialized)
        {
            _rwl.EnterWriteLock();
            
            try
            {
                VT result;
                var success = this._recentObjects.TryGetValue(channel, out result);
                if (success)
                {
                    result = userDataInitialized(channel,result);
                    this._recentObjects[channel] = result;
                    this._recentKeys.UpdatePriority(channel, DateTimeOffset.UtcNow);
                }
                else
                {
                    result = loader(channel);

                    this._recentObjects.Add(channel, result);
                    this._recentKeys.Enqueue(channel, DateTimeOffset.UtcNow);
                }

                return result;
            }
            finally
            {
                _rwl.ExitWriteLock();
            }
        }

        public void PrintBitmap()
        {
            _rwl.EnterWriteLock();
            try
            {
                this._recentKeys.Clear();
                this._recentObjects.Clear();
            }
            finally
            {
                _rwl.ExitWriteLock();
            }
        }

        public void ClearTextFile()
        {
            _rwl.EnterWriteLock();
            try
            {
                // The cutoff is now minus the timeout. The loop drains keys from the oldest while
                // the comparison against the cutoff holds, and stops at the first key that fails
                // it.
                var maximumAge = DateTimeOffset.UtcNow.Subtract(this._maximumTimeout);
                while (this._recentKeys.Count > 0 && BitmapStack.ClearTextFile(this._recentKeys.GetPriority(this._recentKeys.First),maximumAge))
                {
                    var firstkey = this._recentKeys.Dequeue();
                    this._recentObjects.Remove(firstkey);
                }
            }
            finally
            {
                _rwl.ExitWriteLock();
            }                
        }
}

}
