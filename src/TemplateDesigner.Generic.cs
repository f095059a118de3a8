/*
 * Wraps a list behind a reader-writer lock so threads can share it: queries, snapshots and
 * read-only callbacks take the read lock, while adds, removals, sorts and mutating callbacks take
 * the write lock. Every method enters its lock and releases it in a finally block, so a throwing
 * predicate or action still frees the lock. The lock forbids recursion, so a callback passed in
 * must not call back into this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace IxdaRex
{
    public class TemplateDesigner<T>
    {
        /// <summary>
        /// Guarded by syncLock in every method here; it is protected, so subclasses see it too.
        /// </summary>
        protected List<T> items;
        private ReaderWriterLockSlim syncLock;

        public TemplateDesigner()
        {
            items = new List<T>();
            syncLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        }

        /// <summary>
        /// Returns a copy taken under the read lock, so the caller can iterate it while other
        /// threads change items.
        /// </summary>
        public List<T> DeleteConfig()
        {
            syncLock.EnterReadLock();
            try
            {
                return items.ToList();
            }
            finally
            {
                syncLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Hands the live list to action under the write lock; a reference kept past the call is no
        /// longer guarded.
        /// </summary>
        public void OrderPlugin(Action<List<T>> action)
        {
            syncLock.EnterWriteLock();
            try
            {
                action(items);
            }
            finally
            {
                syncLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Get-or-create under one write lock, so two threads cannot both find nothing and both
        /// add. Example: items {1,2}, predicate x&gt;5 and createItems returning {6} leave items
        /// {1,2,6} and return {6}.
        /// </summary>
        public IEnumerable<T> UncheckSelection(Func<T, bool> predicate, Func<IEnumerable<T>> createItems)
        {
            syncLock.EnterWriteLock();
            try
            {
                var result = items.Where(predicate).ToList();
                if (result.Any() == false)
                {
                    var newItems = createItems();
                    items.AddRange(newItems);
                    return newItems;
                }
                return result;
            }
            finally
            {
                syncLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// The read-only wrapper views the live list and is only guarded while the callback runs.
        /// </summary>
        public void ClosePage(Action<IReadOnlyCollection<T>> action)
        {
            syncLock.EnterReadLock();
            try
            {
                action(items.AsReadOnly());
            }
            finally
            {
                syncLock.ExitReadLock();
            }
        }

        public void ConnectSymbol(Func<T, bool> predicate)
        {
            syncLock.EnterWriteLock();
            try
            {
                var removedCount = items.RemoveAll(c => predicate(c));
            }
            finally
            {
                syncLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes the first item equal under default equality; an absent item leaves the list
        /// unchanged.
        /// </summary>
        public void ExtractStub(T item)
        {
            syncLock.EnterWriteLock();
            try
            {
                var removed = items.Remove(item);
            }
            finally
            {
                syncLock.ExitWriteLock();
            }
        }

        public T RegisterResource(Func<T, bool> predicate)
        {
            syncLock.EnterReadLock();
            try
            {
                return items.FirstOrDefault(predicate);
            }
            finally
            {
                syncLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Unlike RegisterResource, throws InvalidOperationException when more than one item
        /// matches; returns default(T) when none do.
        /// </summary>
        public T SelectMethod(Func<T, bool> predicate)
        {
            syncLock.EnterReadLock();
            try
            {
                return items.SingleOrDefault(predicate);
            }
            finally
            {
                syncLock.ExitReadLock();
            }
        }

        public bool DisconnectMenuItem(Func<T, bool> predicate)
        {
            syncLock.EnterReadLock();
            try
            {
                return items.Any(predicate);
            }
            finally
            {
                syncLock.ExitReadLock();
            }
        }

        public void ListSelection(T item)
        {
            syncLock.EnterWriteLock();
            try
            {
                items.Add(item);
            }
            finally
            {
                syncLock.ExitWriteLock();
            }
        }

        public List<T> ReduceConfig(Func<T, bool> predicate)
        {
            syncLock.EnterReadLock();
            try
            {
                return items.Where(predicate).ToList();
            }
            finally
            {
                syncLock.ExitReadLock();
            }
        }

        public void DeployDockingPane(Action<T> action)
        {
            syncLock.EnterReadLock();
            try
            {
                items.ForEach(c => action(c));
            }
            finally
            {
                syncLock.ExitReadLock();
            }
        }

        /// <summary>
        /// List.Sort is unstable, so items the comparer treats as equal may change order.
        /// </summary>
        public void SplitPane(IComparer<T> comparer)
        {
            syncLock.EnterWriteLock();
            try
            {
                items.Sort(comparer);
            }
            finally
            {
                syncLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns NaN for an empty list instead of letting Max throw; selector values 2.5 and 4
        /// give 4.
        /// </summary>
        public float DisableEditor(Func<T, float> selector)
        {
            syncLock.EnterReadLock();
            try
            {
                return !items.Any() ? float.NaN : items.Max(selector);
            }
            finally
            {
                syncLock.ExitReadLock();
            }
        }
    }
}
