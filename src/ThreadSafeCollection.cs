using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace IxdaRex {
  /// <summary>
  ///   ThreadSafeCollection
  /// </summary>
  public class ThreadSafeCollection<T> {
    /// <summary>
    /// Every member below takes rwLock around its access to this list; the list is only handed out
    /// inside the Write and Read callbacks.
    /// </summary>
    protected List<T> list;
    private ReaderWriterLockSlim rwLock;

    public ThreadSafeCollection() {
      list = new List<T>();
      // NoRecursion means a callback passed to Write, Read or ForEach that calls back into this
      // collection on the same thread throws LockRecursionException.
      rwLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
    }

    #region [ public members ]

    /// <summary>
    ///   ToList (Read)
    /// </summary>
    public List<T> ToList() {
      rwLock.EnterReadLock();
      // The copy is made under the read lock, so the caller can iterate it later without holding
      // the lock.
      var result = list.ToList();
      rwLock.ExitReadLock();
      return result;
    }

    /// <summary>
    ///   Runs an action on the underlying list (Write)
    /// </summary>
    public void Write(Action<List<T>> action) {
      rwLock.EnterWriteLock();
      try {
        action(this.list);
      } finally {
        rwLock.ExitWriteLock();
      }
    }

    /// <summary>
    ///   Runs an action on a read-only view of the list (Read)
    /// </summary>
    public void Read(Action<IReadOnlyCollection<T>> action) {
      rwLock.EnterReadLock();
      try {
        // AsReadOnly wraps the list rather than copying it, so the view is only guarded while the
        // callback runs.
        action(this.list.AsReadOnly());
      } finally {
        rwLock.ExitReadLock();
      }
    }

    /// <summary>
    ///   Removes all the elements that match the conditions defined by the specified
    ///   predicate. (Write)
    /// </summary>
    public void RemoveAll(Func<T, bool> match) {
      rwLock.EnterWriteLock();
      try {
        this.list.RemoveAll(new Predicate<T>(match));
      } finally {
        rwLock.ExitWriteLock();
      }
    }

    /// <summary>
    ///   Remove (Write)
    /// </summary>
    public void Remove(T item) {
      rwLock.EnterWriteLock();
      this.list.Remove(item);
      rwLock.ExitWriteLock();
    }

    /// <summary>
    ///   FirstOrDefault (Read)
    /// </summary>
    public T FirstOrDefault(Func<T, bool> predicate) {
      rwLock.EnterReadLock();
      try {
        return this.list.FirstOrDefault(predicate);
      } finally {
        rwLock.ExitReadLock();
      }
    }

    /// <summary>
    ///   SingleOrDefault (Read)
    /// </summary>
    public T SingleOrDefault(Func<T, bool> predicate) {
      rwLock.EnterReadLock();
      try {
        // SingleOrDefault throws when more than one item matches.
        return this.list.SingleOrDefault(predicate);
      } finally {
        rwLock.ExitReadLock();
      }
    }

    /// <summary>
    ///   Any (Read)
    /// </summary>
    public bool Any(Func<T, bool> predicate) {
      rwLock.EnterReadLock();
      try {
        return this.list.Any(predicate);
      } finally {
        rwLock.ExitReadLock();
      }
    }

    /// <summary>
    ///   Add (Write)
    /// </summary>
    public void Add(T item) {
      rwLock.EnterWriteLock();
      this.list.Add(item);
      rwLock.ExitWriteLock();
    }

    /// <summary>
    ///   Where (Read)
    /// </summary>
    public List<T> Where(Func<T, bool> predicate) {
      rwLock.EnterReadLock();
      try {
        return this.list.Where(predicate).ToList();
      } finally {
        rwLock.ExitReadLock();
      }
    }

    /// <summary>
    ///   ForEach (Read)
    /// </summary>
    public void ForEach(Action<T> action) {
      rwLock.EnterReadLock();
      try {
        // The action runs under the read lock, so other readers can run at the same time while
        // writers wait.
        this.list.ForEach(new Action<T>(action));
      } finally {
        rwLock.ExitReadLock();
      }
    }

    /// <summary>
    ///   Sort (Write)
    /// </summary>
    public void Sort(IComparer<T> comparer) {
      rwLock.EnterWriteLock();
      try {
        this.list.Sort(comparer);
      } finally {
        rwLock.ExitWriteLock();
      }
    }

    /// <summary>
    ///   Max (Read)
    /// </summary>
    public float Max(Func<T, float> selector) {
      rwLock.EnterReadLock();
      try {
        // An empty list gives NaN instead of the exception that Max throws on an empty sequence.
        return this.list.Any() ? this.list.Max(selector) : Single.NaN;
      } finally {
        rwLock.ExitReadLock();
      }
    }

    #endregion
  }
}
