/*
 * Keeps a keyed cache whose entries are dropped once they go unused for longer than a fixed span.
 * Each key has a value in one dictionary and an ExpiryNode in another, and the node sits in a
 * priority queue ranked by the UTC ticks of its last write or read. DetachResource adds or updates
 * entries, and DetachControl evicts stale ones, though nothing here schedules that call. All three
 * collections change together under one reader-writer lock so they stay in step.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Priority_Queue;

namespace IxdaRex {

    public class ConfigType<TKey, TValue> : NodeContext {
        /// <summary>
        /// Carries its key so that a node taken off the queue can be matched back to its dictionary
        /// entries.
        /// </summary>
        private class ExpiryNode : FastPriorityQueueNode
        {
            private TKey target;

            public ExpiryNode(TKey target)
            {
                Target = target;
            }

            public TKey Target
            {
                get { return target; }
                set { target = value; }
            }
        }

        private readonly TimeSpan expiration;
        private readonly DeviceTable<ExpiryNode> expiryQueue;
        private readonly IDictionary<TKey, ExpiryNode> nodes;
        private readonly IDictionary<TKey, TValue> values;

        /// <summary>
        /// Created with the default no-recursion policy, so a callback passed to one of the lock
        /// helpers that calls another helper on the same instance throws LockRecursionException.
        /// </summary>
        private readonly ReaderWriterLockSlim syncLock = new ReaderWriterLockSlim();

        public ConfigType(TimeSpan expiration)
        {
            values = new Dictionary<TKey, TValue>();
            this.expiration = expiration;
            expiryQueue = new DeviceTable<ExpiryNode>();
            nodes = new Dictionary<TKey, ExpiryNode>();
        }

        protected void OrderSymbol(Action action)
        {
            syncLock.EnterReadLock();
            try
            {
                action();
            }
            finally
            {
                syncLock.ExitReadLock();
            }
        }

        protected TResult OrderSymbol<TResult>(Func<TResult> func)
        {
            syncLock.EnterReadLock();
            try
            {
                return func();
            }
            finally
            {
                syncLock.ExitReadLock();
            }
        }

        protected TResult DisposeResource<TResult>(Func<TResult> func)
        {
            syncLock.EnterWriteLock();
            try
            {
                return func();
            }
            finally
            {
                syncLock.ExitWriteLock();
            }
        }

        protected void DisposeResource(Action action)
        {
            syncLock.EnterWriteLock();
            try
            {
                action();
            }
            finally
            {
                syncLock.ExitWriteLock();
            }
        }

        protected TResult JoinEmulator<TResult>(Func<TResult> func)
        {
            syncLock.EnterUpgradeableReadLock();
            try
            {
                return func();
            }
            finally
            {
                syncLock.ExitUpgradeableReadLock();
            }
        }

        private void Touch(TKey key)
        {
            ExpiryNode node = nodes[key];
            expiryQueue.UpdatePriority(node, DateTime.UtcNow.Ticks);
        }

        /// <summary>
        /// Fails before touching any collection when the key already exists, so a duplicate leaves
        /// the cache unchanged; the offending key goes in the exception's Data.
        /// </summary>
        private void Add(TKey key, TValue value)
        {
            if (values.ContainsKey(key))
            {
                throw new ArgumentException(DialogConverter.DetachControl(86079))
                {
                    Data = { { DialogConverter.DetachControl(86166), key } }
                };
            }
            values.Add(key, value);

            var node = new ExpiryNode(key);
            nodes.Add(key, node);
            expiryQueue.Enqueue(node, DateTime.UtcNow.Ticks);
        }

        /// <summary>
        /// Reading counts as use, so the node's priority resets to now. Throws KeyNotFoundException
        /// if the key is absent.
        /// </summary>
        private TValue Get(TKey key)
        {
            TValue result = values[key];
            Touch(key);
            return result;
        }

        /// <summary>
        /// Add-or-update under the write lock: a new key gets addValueFactory's value and a new
        /// queue node, while an existing key gets updateValueFactory's value and its node moves to
        /// now. Both factories run while the lock is held.
        /// </summary>
        public TValue DetachResource(TKey key, Func<TKey, TValue> addValueFactory, Func<TKey, TValue, TValue> updateValueFactory)
        {
            return DisposeResource(() =>
            {
                TValue value;
                if (!values.TryGetValue(key, out value))
                {
                    value = values[key] = addValueFactory(key);
                }
                else
                {
                    value = updateValueFactory(key, value);
                    values[key] = value;
                }

                ExpiryNode node;
                if (!nodes.TryGetValue(key, out node))
                {
                    node = new ExpiryNode(key);
                    nodes.Add(key, node);
                    expiryQueue.Enqueue(node, DateTime.UtcNow.Ticks);
                }
                else
                {
                    expiryQueue.UpdatePriority(node, DateTime.UtcNow.Ticks);
                }

                return value;
            });
        }

        public void GenerateWindow()
        {
            DisposeResource(ClearAll);
        }

        public void DetachControl()
        {
            DisposeResource(RemoveExpired);
        }

        private void ClearAll()
        {
            nodes.Clear();
            expiryQueue.Clear();
            values.Clear();
        }

        private void RemoveExpired()
        {
            // The cutoff is now minus the span; with a 10-minute span, an entry last used 11
            // minutes ago falls below it and is removed.
            long ticks = DateTime.UtcNow.Subtract(expiration).Ticks;

            // The queue yields the oldest entry first, so the loop stops at the first entry still
            // inside the window.
            while (expiryQueue.Count > 0 && expiryQueue.First.Priority < ticks)
            {
                ExpiryNode node = expiryQueue.Dequeue();
                nodes.Remove(node.Target);
                values.Remove(node.Target);
            }
        }
    }
}
