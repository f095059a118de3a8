/*
 * A dictionary whose entries expire a fixed lifetime after they were last written or read through
 * the indexer. Values live in the base class's bwg dictionary. Each key also has an ExpiryNode in
 * a priority queue, whose priority is the UtcNow tick count of its last touch, and a key-to-node
 * map. RemoveExpired drops entries from the front of the queue, so the three collections must
 * always hold the same keys.
 */
namespace IxdaRex
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Priority_Queue;

	public class MethodSerializer<TKey, TValue> : MenuItemTable<TKey, TValue>
	{
		private readonly TimeSpan lifetime;

		private readonly SolutionTable<ExpiryNode> expiryQueue;

		/// <summary>
		/// Lets a key's node be reprioritized or removed directly, without searching the queue.
		/// </summary>
		private readonly IDictionary<TKey, ExpiryNode> expiryNodes;

		public MethodSerializer(TimeSpan lifetime)
			: base(new Dictionary<TKey, TValue>())
		{
			this.lifetime = lifetime;
			this.expiryQueue = new SolutionTable<ExpiryNode>();
			this.expiryNodes = new Dictionary<TKey, ExpiryNode>();

			RegistryManager.DeleteConfig.OrderPlugin(this);
		}

		/// <summary>
		/// The key must already have a node, or the dictionary lookup throws KeyNotFoundException.
		/// </summary>
		private void RefreshExpiry(TKey key)
		{
			var node = this.expiryNodes[key];
			this.expiryQueue.UpdatePriority(node, DateTime.UtcNow.Ticks);
		}

		/// <summary>
		/// A duplicate key throws, with the key stored in the exception's Data. Otherwise the
		/// value, the node and the queue entry are all added together.
		/// </summary>
		private void AddEntry(TKey key, TValue value)
		{
			if (this.bwg.ContainsKey(key))
			{
				throw new ArgumentException(MenuFactory.DeleteConfig(75983)) { Data = { { MenuFactory.DeleteConfig(76070), key } } };
			}

			this.bwg.Add(key, value);
			var node = new ExpiryNode(key);
			this.expiryNodes.Add(key, node);
			this.expiryQueue.Enqueue(node, DateTime.UtcNow.Ticks);
		}

		/// <summary>
		/// Reading a missing key throws from the bwg lookup before any refresh happens. A
		/// successful read restarts the key's lifetime.
		/// </summary>
		private TValue GetEntry(TKey key)
		{
			var value = this.bwg[key];
			this.RefreshExpiry(key);
			return value;
		}

		private class ExpiryNode : FastPriorityQueueNode
		{
			private TKey target;

			public ExpiryNode(TKey target)
			{
				this.Target = target;
			}

			public TKey Target
			{
				set => this.target = value;

				get => this.target;
			}
		}

		#region Dictionary Methods

		public override TValue this[TKey key]
		{
			get => this.ReduceConfig(() => this.GetEntry(key));

			set => this.ListSelection(() =>
			{
				// An existing key is overwritten and its lifetime restarted. A new key is added as
				// a fresh entry.
				if (this.bwg.ContainsKey(key))
				{
					this.bwg[key] = value;
					this.RefreshExpiry(key);
				}
				else
				{
					this.AddEntry(key, value);
				}
			});
		}

		public override void Add(KeyValuePair<TKey, TValue> item)
		{
			this.Add(item.Key, item.Value);
		}

		public override void Add(TKey key, TValue value)
		{
			this.ListSelection(() => this.AddEntry(key, value));
		}

		/// <summary>
		/// The update factory runs only when the key exists and the add factory only when it does
		/// not. Either way the result is stored with a fresh timestamp and returned.
		/// </summary>
		public override TValue DeleteConfig(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory)
		{
			return this.ReduceConfig(() =>
			{
				TValue existing;

				if (this.bwg.TryGetValue(key, out existing))
				{
					var updated = updateValueFactory(key, existing);
					this.bwg[key] = updated;
					this.RefreshExpiry(key);
					return updated;
				}

				var added = addValueFactory(key);
				this.AddEntry(key, added);
				return added;
			});
		}

		public override void Clear()
		{
			this.ListSelection(this.ClearEntries);
		}

		public override bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return this.DeployDockingPane(() =>
			{
				var found = this.bwg.Contains(item);
				if (found)
				{
					this.ListSelection(this.OrderPlugin);
				}

				return found;
			});
		}

		/// <summary>
		/// On a hit this runs an expiry sweep through OrderPlugin rather than refreshing the found
		/// key, and ContainsKey and TryGetValue do the same.
		/// </summary>
		public override bool ContainsKey(TKey key)
		{
			return this.DeployDockingPane(() =>
			{
				var found = this.bwg.ContainsKey(key);
				if (found)
				{
					this.ListSelection(this.OrderPlugin);
				}

				return found;
			});
		}

		public override bool Remove(KeyValuePair<TKey, TValue> item)
		{
			return this.Remove(item.Key);
		}

		/// <summary>
		/// The node is dropped when present. The return value comes from bwg, so an absent key
		/// gives false.
		/// </summary>
		public override bool Remove(TKey key)
		{
			return this.ReduceConfig(() =>
			{
				ExpiryNode node;
				if (this.expiryNodes.TryGetValue(key, out node))
				{
					this.expiryNodes.Remove(key);
					this.expiryQueue.Remove(node);
				}

				return this.bwg.Remove(key);
			});
		}

		public override bool TryGetValue(TKey key, out TValue value)
		{
			var result = default(TValue);
			var found = this.DeployDockingPane(() =>
			{
				var exists = this.bwg.TryGetValue(key, out result);
				if (exists)
				{
					this.ListSelection(this.OrderPlugin);
				}

				return exists;
			});

			value = result;
			return found;
		}

		#endregion

		public override void OrderPlugin()
		{
			this.ListSelection(this.RemoveExpired);
		}

		private void ClearEntries()
		{
			this.expiryNodes.Clear();
			this.expiryQueue.Clear();

			this.bwg.Clear();
		}

		private void RemoveExpired()
		{
			// remove all entries whose lifetime has expired

			long cutoff;
			var threshold = DateTime.UtcNow;
			threshold = threshold.Subtract(this.lifetime);
			cutoff = threshold.Ticks;
			// Example: with a 10 s lifetime, a node touched 12 s ago has a priority below the
			// cutoff and is removed. A node touched 8 s ago ends the loop, which relies on the
			// queue's front holding the oldest touch.
			while (this.expiryQueue.Count > 0 && this.expiryQueue.First.Priority < cutoff)
			{
				var node = this.expiryQueue.Dequeue();
				var removed = this.expiryNodes.Remove(node.Target);
				this.bwg.Remove(node.Target);
			}
		}
	}
}
