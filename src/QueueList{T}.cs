/*
 * Wraps a List<T> behind a reader-writer lock so that many threads can query it at once while
 * changes take exclusive access. Queries either return copies or run a callback while the lock is
 * held, and mutations take the write lock. The lock allows no recursion, so any callback or
 * predicate that calls back into the same instance throws LockRecursionException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace IxdaRex {

    public class QueueList<T>
    {
        protected List<T> firstId;
        private readonly ReaderWriterLockSlim itemsLock;

        public QueueList()
        {
            this.firstId = new List<T>();
            itemsLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        }

        /// <summary>
        /// Returns a copy, so the caller can iterate it after the lock is released without seeing
        /// later changes.
        /// </summary>
        public List<T> DetachControl()
        {
            itemsLock.EnterReadLock();
            try
            {
                return this.firstId.ToList();
            }
            finally
            {
                itemsLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Hands over the live list under the write lock; the action must not keep the reference,
        /// because any later use would bypass the lock.
        /// </summary>
        public void OrderSymbol(Action<List<T>> action)
        {
            itemsLock.EnterWriteLock();
            try
            {
                action(this.firstId);
            }
            finally
            {
                itemsLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Get-or-create as one step: if no item matches, factory runs once under the lock and its
        /// results are appended and returned; otherwise the matches are returned and factory is not
        /// called.
        /// </summary>
        public IEnumerable<T> DisposeResource(Func<T, bool> predicate, Func<IEnumerable<T>> factory)
        {
            itemsLock.EnterWriteLock();
            try
            {
                var matches = this.firstId.Where(predicate).ToList();
                if (!matches.Any())
                {
                    var results = factory();
                    this.firstId.AddRange(results);
                    return results;
                }
                return matches;
            }
            finally
            {
                itemsLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// The read-only view wraps the live list, so it is only meant for use inside the action.
        /// </summary>
        public void JoinEmulator(Action<IReadOnlyCollection<T>> action)
        {
            itemsLock.EnterReadLock();
            try
            {
                action(this.firstId.AsReadOnly());
            }
            finally
            {
                itemsLock.ExitReadLock();
            }
        }

        public void ReducePage(Func<T, bool> predicate)
        {
            itemsLock.EnterWriteLock();
            try
            {
                this.firstId.RemoveAll(item => predicate(item));
            }
            finally
            {
                itemsLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes only the first item equal under default equality, and does nothing if the item
        /// is absent.
        /// </summary>
        public void ToggleDialog(T item)
        {
            itemsLock.EnterWriteLock();
            try
            {
                this.firstId.Remove(item);
            }
            finally
            {
                itemsLock.ExitWriteLock();
            }
        }

        public T RebuildProject(Func<T, bool> predicate)
        {
            itemsLock.EnterReadLock();
            try
            {
                return this.firstId.FirstOrDefault(predicate);
            }
            finally
            {
                itemsLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when more than one item matches, and returns default(T)
        /// when none does.
        /// </summary>
        public T DetachResource(Func<T, bool> predicate)
        {
            itemsLock.EnterReadLock();
            try
            {
                return this.firstId.SingleOrDefault(predicate);
            }
            finally
            {
                itemsLock.ExitReadLock();
            }
        }

        public bool GenerateWindow(Func<T, bool> predicate)
        {
            itemsLock.EnterReadLock();
            try
            {
                return this.firstId.Any(predicate);
            }
            finally
            {
                itemsLock.ExitReadLock();
            }
        }

        public void ProcessIcon(T item)
        {
            itemsLock.EnterWriteLock();
            try
            {
                this.firstId.Add(item);
            }
            finally
            {
                itemsLock.ExitWriteLock();
            }
        }

        public List<T> ProcessProject(Func<T, bool> predicate)
        {
            itemsLock.EnterReadLock();
            try
            {
                return this.firstId.Where(predicate).ToList();
            }
            finally
            {
                itemsLock.ExitReadLock();
            }
        }

        public void SaveTreeNode(Action<T> action)
        {
            itemsLock.EnterReadLock();
            try
            {
                this.firstId.ForEach(item => action(item));
            }
            finally
            {
                itemsLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Holds the write lock so that ComponentDictionary.DisposeResource gets exclusive access
        /// to the list along with the comparer; its bool result is returned.
        /// </summary>
        public bool UncheckDirectory(IComparer<T> comparer)
        {
            itemsLock.EnterWriteLock();
            try
            {
                return ComponentDictionary.DisposeResource(this.firstId, comparer);
            }
            finally
            {
                itemsLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// An empty list yields NaN rather than the exception Max throws on an empty sequence; for
        /// items mapping to 2, 7 and 5 the result is 7.
        /// </summary>
        public float ProcessDomain(Func<T, float> selector)
        {
            itemsLock.EnterReadLock();
            try
            {
                return this.firstId.Any()
                    ? this.firstId.Max(selector)
                    : float.NaN;
            }
            finally
            {
                itemsLock.ExitReadLock();
            }
        }
    }
}
