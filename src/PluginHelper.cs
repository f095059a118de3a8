/*
 * Caches values by key and drops entries that have not been touched within maxAge. Each key is in
 * both the dictionary and the priority queue, with its last access time as the priority, and every
 * method changes both under the same write lock so they never drift apart.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Priority_Queue;

namespace IxdaRex
{
	/// <summary>
	/// Utility for holding the most recently accessed stuff in memory, while discarding old stuff.
	/// </summary>
	public class PluginHelper<TKey, TValue> : ClientResolver
	{
		private readonly TimeSpan maxAge;
		private readonly SimplePriorityQueue<TKey, DateTimeOffset> accessQueue;
		private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();
		private readonly ReaderWriterLockSlim itemsLock = new ReaderWriterLockSlim();

		public PluginHelper(TimeSpan maxAge) : base()
		{
			this.maxAge = maxAge;
			accessQueue = new SimplePriorityQueue<TKey, DateTimeOffset>();
		}

		/// <summary>
		/// Returns the cached value after passing it through update, or creates and adds a new
		/// value when the key is missing, and either way marks the key as used now. Both delegates
		/// run under the write lock, so they must not call back into this cache.
		/// </summary>
		public TValue ClearActivator(TKey key, Func<TKey, TValue> create, Func<TKey, TValue, TValue> update)
		{
			itemsLock.EnterWriteLock();
			try
			{
				if (items.TryGetValue(key, out var value))
				{
					value = update(key, value);
					items[key] = value;
					accessQueue.UpdatePriority(key, DateTimeOffset.UtcNow);
				}
				else
				{
					value = create(key);
					items.Add(key, value);
					accessQueue.Enqueue(key, DateTimeOffset.UtcNow);
				}
				return value;
			}
			finally
			{
				itemsLock.ExitWriteLock();
			}
		}

		#region Methods

		public void AttachProject()
		{
			itemsLock.EnterWriteLock();
			try
			{
				accessQueue.Clear();
				items.Clear();
			}
			finally
			{
				itemsLock.ExitWriteLock();
			}
		}

		public void HideFile()
		{
			itemsLock.EnterWriteLock();
			try
			{
				var cutoff = DateTimeOffset.UtcNow.Subtract(maxAge);
				// The queue hands out its lowest priority first, so First is always the oldest
				// access. Eviction stops at the first key that fails the cutoff test. For example,
				// with a maxAge of ten minutes, the cutoff is ten minutes before now.
				while (accessQueue.Count > 0 && ConnectionManager.HideFile(accessQueue.GetPriority(accessQueue.First), cutoff))
				{
					var oldest = accessQueue.Dequeue();
					items.Remove(oldest);
				}
			}
			finally
			{
				itemsLock.ExitWriteLock();
			}
		}

		#endregion
	}
}
