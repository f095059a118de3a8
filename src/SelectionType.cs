/*
 * Keeps a list of items behind one reader-writer lock so that several threads can query and change
 * it. Reads such as lookups, filters, snapshots and the maximum of a selector take the shared read
 * lock. Adds, removals, caller-supplied edits and the comparer-based call take the exclusive write
 * lock. Each method releases its lock in a finally block, so a throwing predicate or callback does
 * not leave the list locked. Because the lock forbids recursion, a callback handed to any of these
 * methods must not call back into the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace IxdaRex
{
    public class SelectionType<T>
    {
        protected List<T> queryPosition;
        /// <summary>
        /// NoRecursion means a thread that already holds this lock and tries to enter it again gets
        /// a LockRecursionException instead of deadlocking.
        /// </summary>
        private readonly ReaderWriterLockSlim listLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        public SelectionType()
        {
            this.queryPosition = new List<T>();
        }
        public List<T> HideFile()
        {
            this.listLock.EnterReadLock();
            try
            {
                // Returns a copy, so the caller can change or enumerate it while other threads
                // modify the shared list.
                return this.queryPosition.ToList<T>();
            }
            finally
            {
                this.listLock.ExitReadLock();
            }
        }
        public void ClearActivator(Action<List<T>> action)
        {
            this.listLock.EnterWriteLock();
            try
            {
                // The action gets the live list under the write lock, so a reference it keeps past
                // this call would later be used without any lock.
                action(this.queryPosition);
            }
            finally
            {
                this.listLock.ExitWriteLock();
            }
        }
        public IEnumerable<T> AttachProject(Func<T, bool> predicate, Func<IEnumerable<T>> factory)
        {
            this.listLock.EnterWriteLock();
            IEnumerable<T> result;
            try
            {
                // Checking for matches and adding the factory's items happen under one write lock,
                // so two threads asking for the same missing item cannot both add it. For example,
                // with an empty list and a predicate matching id 5, the first caller adds the
                // factory's result and a second caller then finds it among the matches.
                IEnumerable<T> matches = this.queryPosition.Where(predicate).ToList<T>();
                if (!matches.Any<T>())
                {
                    IEnumerable<T> created = factory();
                    this.queryPosition.AddRange(created);
                    result = created;
                }
                else
                {
                    // The matches are copied while the write lock is held, so the caller can
                    // enumerate them after release without seeing later changes to the list.
                    result = matches;
                }
            }
            finally
            {
                this.listLock.ExitWriteLock();
            }
            return result;
        }
        public void CloneServer(Action<IReadOnlyCollection<T>> action)
        {
            this.listLock.EnterReadLock();
            try
            {
                // AsReadOnly wraps the live list rather than copying it, so the wrapper should not
                // be kept or read after the action returns.
                action(this.queryPosition.AsReadOnly());
            }
            finally
            {
                this.listLock.ExitReadLock();
            }
        }
        public bool SplitComponent<TResult>(Func<IReadOnlyCollection<T>, TResult> func, out TResult value)
        {
            bool result;
            // A timeout of zero makes this return false with a default value at once when the lock
            // cannot be taken, for example while a writer holds it, instead of waiting.
            if (this.listLock.TryEnterReadLock(0))
            {
                try
                {
                    value = func(this.queryPosition.AsReadOnly());
                    result = true;
                    return result;
                }
                finally
                {
                    this.listLock.ExitReadLock();
                }
            }
            value = default(TResult);
            result = false;
            return result;
        }
        public void DisconnectAspect(Func<T, bool> predicate)
        {
            this.listLock.EnterWriteLock();
            try
            {
                int removedCount = this.queryPosition.RemoveAll(item => predicate(item));
            }
            finally
            {
                this.listLock.ExitWriteLock();
            }
        }
        public void SelectMemory(T item)
        {
            this.listLock.EnterWriteLock();
            try
            {
                // Remove takes out only the first item equal to the argument, so any further equal
                // items stay in the list.
                bool removed = this.queryPosition.Remove(item);
            }
            finally
            {
                this.listLock.ExitWriteLock();
            }
        }
        public T JoinClient(Func<T, bool> predicate)
        {
            this.listLock.EnterReadLock();
            T result;
            try
            {
                // When nothing matches, this gives default(T), which for reference types is null.
                result = this.queryPosition.FirstOrDefault(predicate);
            }
            finally
            {
                this.listLock.ExitReadLock();
            }
            return result;
        }
        public T TestView(Func<T, bool> predicate)
        {
            this.listLock.EnterReadLock();
            T result;
            try
            {
                // SingleOrDefault throws InvalidOperationException when more than one item
                // matches, and gives default(T) when none does.
                result = this.queryPosition.SingleOrDefault(predicate);
            }
            finally
            {
                this.listLock.ExitReadLock();
            }
            return result;
        }
        public bool ExtractEmulator(Func<T, bool> predicate)
        {
            this.listLock.EnterReadLock();
            bool result;
            try
            {
                result = this.queryPosition.Any(predicate);
            }
            finally
            {
                this.listLock.ExitReadLock();
            }
            return result;
        }
        public void AttachPlugin(T item)
        {
            this.listLock.EnterWriteLock();
            try
            {
                this.queryPosition.Add(item);
            }
            finally
            {
                this.listLock.ExitWriteLock();
            }
        }
        public List<T> AttachBitmap(Func<T, bool> predicate)
        {
            this.listLock.EnterReadLock();
            List<T> result;
            try
            {
                result = this.queryPosition.Where(predicate).ToList<T>();
            }
            finally
            {
                this.listLock.ExitReadLock();
            }
            return result;
        }
        public void ExtractStream(Action<T> action)
        {
            this.listLock.EnterReadLock();
            try
            {
                this.queryPosition.ForEach(delegate (T item)
                {
                    action(item);
                });
            }
            finally
            {
                this.listLock.ExitReadLock();
            }
        }
        public bool ExitConnection(IComparer<T> comparer)
        {
            this.listLock.EnterWriteLock();
            bool result;
            try
            {
                // The list and comparer are handed on under the write lock, so the call runs with
                // exclusive access, and its boolean result is passed straight back.
                result = ProcessSettings.UpdateMemory<T>(this.queryPosition, comparer);
            }
            finally
            {
                this.listLock.ExitWriteLock();
            }
            return result;
        }

        public float LoadLine(Func<T, float> selector)
        {
            this.listLock.EnterReadLock();
            float result;
            try
            {
                // Max over an empty float sequence throws InvalidOperationException, so an empty
                // list yields NaN instead. With items mapped to 1.5 and 3.0, the result is 3.0.
                if (!this.queryPosition.Any<T>())
                {
                    result = float.NaN;
                }
                else
                {
                    result = this.queryPosition.Max(selector);
                }
            }
            finally
            {
                this.listLock.ExitReadLock();
            }
            return result;
        }
    }
}
