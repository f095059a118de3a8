/*
 * Keeps a shared list that many threads can use, guarding every read and write in the class with
 * one reader-writer lock so that readers run together while writers run alone. Queries run their
 * predicate or callback while the lock is held and hand back copies or read-only views, so callers
 * never enumerate the live list after the lock is released. Compound steps, such as find-or-add,
 * happen under a single write lock so no other thread can act in between. Two methods only try the
 * read lock and return at once when it is busy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace IxdaRex {
    public class ActivityHelper<T> {
        /// <summary>
        /// Every method in this class touches this list only while holding itemsLock; a derived
        /// class that uses the field directly is outside that protection.
        /// </summary>
        protected List<T> items;

        /// <summary>
        /// Recursion is off, so a callback passed to this class that calls back into the same
        /// instance on the same thread throws LockRecursionException instead of deadlocking.
        /// </summary>
        private readonly ReaderWriterLockSlim itemsLock;

        public ActivityHelper() {
            items = new List<T>();
            itemsLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        }

        /// <summary>
        /// Returns a fresh copy made under the read lock, so the caller can enumerate or change it
        /// freely while other threads keep writing to the original.
        /// </summary>
        public List<T> PublishIcon() {
            itemsLock.EnterReadLock();
            try {
                return items.ToList();
            }
            finally {
                itemsLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Gives the callback the live list under the write lock; the callback must not keep the
        /// reference, because any use after this method returns is unguarded.
        /// </summary>
        public void ResolvePlugin(Action<List<T>> action) {
            itemsLock.EnterWriteLock();
            try {
                action(this.items);
            } finally {
                itemsLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Atomically finds the items matching the first predicate, or, when none match, adds and returns the items from the second.
        /// </summary>
        public IEnumerable<T> DeleteAspect(System.Func<T, bool> predicate, System.Func<IEnumerable<T>> factory) {
            // The lookup and the add share one write lock, so two threads asking for the same
            // missing item cannot both add it.
            IEnumerable<T> found;
            itemsLock.EnterWriteLock();
            try {
                // ToList runs the predicate once, inside the lock, so what is returned cannot
                // change later; with items {1, 2} and predicate x > 1 it returns {2} and the
                // factory is never called.
                if ((!(found = this.items.Where(predicate).ToList()).Any())) {
                    // The factory runs inside the write lock, so it must not call back into this
                    // instance; the sequence it returns is both appended and handed back to the
                    // caller.
                    IEnumerable<T> added = factory();
                    this.items.AddRange(added);
                    return added;
                }
            } finally { itemsLock.ExitWriteLock(); }
            return found;
        }

        /// <summary>
        /// The callback sees a read-only wrapper over the live list, valid only until it returns,
        /// and other readers may run at the same time.
        /// </summary>
        public void TestDialog(Action<IReadOnlyCollection<T>> action) {
            itemsLock.EnterReadLock();
            try {
                action(this.items.AsReadOnly());
            } finally {
                itemsLock.ExitReadLock();
            }
        }

        /// <summary>Attempt to run your query. Returns false if unable to take a read lock.</summary>
        public bool FreeView<TResult>(System.Func<IReadOnlyCollection<T>, TResult> query, out TResult result) {
            // A zero timeout makes the attempt return at once instead of waiting; when the lock
            // cannot be taken, result is default(TResult) and the method returns false.
            bool success; if (itemsLock.TryEnterReadLock(0)) {
                try {
                    result = query(items.AsReadOnly());
                    success = true;
                } finally {
                    itemsLock.ExitReadLock();
                }
            } else { result = default(TResult); return false; }
            return success;
        }

        /// <summary>Removes all items matching the predicate.</summary>
        public void RegisterServer(Func<T, bool> predicate) {
            itemsLock.EnterWriteLock();
            try {
                // The predicate is called once per element while the write lock is held.
                this.items.RemoveAll(x => predicate(x));
            } finally { itemsLock.ExitWriteLock(); }
        }

        /// <summary>
        /// Removes only the first element equal to item by its Equals method; nothing happens when
        /// there is no such element.
        /// </summary>
        public void DeleteBitmap(T item) {
            itemsLock.EnterWriteLock();
            try {
                this.items.Remove(item);
            } finally {
                itemsLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Does not wait for the lock: default(T) comes back both when the lock is busy and when
        /// nothing matches, and the caller cannot tell these apart.
        /// </summary>
        public T InsertOutline(Func<T, bool> predicate) { T match;
            if (itemsLock.TryEnterReadLock(0)) {
                try { match = items.FirstOrDefault(predicate); }
                finally { itemsLock.ExitReadLock(); }
            } else return default(T);
            return match;
        }
        /// <summary>
        /// SingleOrDefault throws InvalidOperationException when more than one item matches; the
        /// finally block still releases the read lock.
        /// </summary>
        public T ReduceForm(Func<T, bool> predicate) {
            itemsLock.EnterReadLock();
            try { return items.SingleOrDefault(predicate); }
            finally { itemsLock.ExitReadLock(); }
        }
        /// <summary>
        /// Returns false for an empty list.
        /// </summary>
        public bool FindAddin(Func<T, bool> predicate) {
            itemsLock.EnterReadLock();
            try { return items.Any(predicate); }
            finally { itemsLock.ExitReadLock(); }
        }

        /// <summary>
        /// Appends without checking for duplicates, so the same item can appear more than once.
        /// </summary>
        public void QuoteDomain(T item) {
            itemsLock.EnterWriteLock();
            try { this.items.Add(item); } finally { itemsLock.ExitWriteLock(); }
        }

        /// <summary>
        /// The matches are copied into a new list under the lock, so later writes to the collection
        /// do not change the result.
        /// </summary>
        public List<T> GenerateWindow(System.Func<T, bool> predicate) {
            itemsLock.EnterReadLock();
            try { return items.Where(predicate).ToList(); } finally { itemsLock.ExitReadLock(); }
        }

        /// <summary>
        /// The action runs for each item while the read lock is held, so writers wait until every
        /// call has finished.
        /// </summary>
        public void ResolveFunction(Action<T> action) {
            itemsLock.EnterReadLock();
            try { this.items.ForEach(x => action(x)); } finally { itemsLock.ExitReadLock(); }
        }

        /// <summary>
        /// Sorts in place with the PackageEditor extension method, which treats a null comparer as
        /// the default comparer; returns true only if some element moved.
        /// </summary>
        public bool CloseImage(System.Collections.Generic.IComparer<T> comparer) {
            itemsLock.EnterWriteLock();
            try { return this.items.DeleteAspect(comparer); } finally { itemsLock.ExitWriteLock(); }
        }

        /// <summary>
        /// Returns the largest selected value under a read lock, or NaN when the list is empty.
        /// </summary>
        public float BatchBuildToolbar(Func<T, float> selector) {
            itemsLock.EnterReadLock();
            try {
                // Checking Any first is needed because Max over an empty float sequence throws
                // InvalidOperationException; for values {2.5, 7, 4} the result is 7.
                float max; if (this.items.Any()) {
                    max = items.Max(selector);
                } else return float.NaN;
                return max;
            } finally { itemsLock.ExitReadLock(); }
        }
    }
}
