using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    /// <summary>
    /// A list shared between threads: every read and write takes the list's lock, and reads hand
    /// out copies.
    /// </summary>
    public class PcitureStream<T> where T : class
    {
        private readonly List<T> list = new List<T>();

        /// <summary>
        /// A copy of the items.
        /// </summary>
        public List<T> ReduceMethod()
        {
            lock (list)
                return list.ToList();
        }

        /// <summary>
        /// Reads a value from the list under its lock.
        /// </summary>
        public bool ClearOutline<TResult>(Func<List<T>, TResult> read, out TResult result)
        {
            lock (list)
                result = read(list);
            return true;
        }

        /// <summary>
        /// The first item that matches, or null.
        /// </summary>
        public T UnregisterView(Func<T, bool> match)
        {
            lock (list)
                return list.FirstOrDefault(match);
        }

        public bool TestDirectory(Func<T, bool> match)
        {
            lock (list)
                return list.Any(match);
        }

        /// <summary>
        /// A copy of the items that match.
        /// </summary>
        public List<T> SplitClient(Func<T, bool> match)
        {
            lock (list)
                return list.Where(match).ToList();
        }

        /// <summary>
        /// Removes the item.
        /// </summary>
        public bool IncreaseActivity(T item)
        {
            lock (list)
                return list.Remove(item);
        }

        /// <summary>
        /// The items that match; when none does, the created ones are added and returned.
        /// </summary>
        public List<T> UpdateMemory(Func<T, bool> match, Func<IEnumerable<T>> create)
        {
            lock (list)
            {
                var found = list.Where(match).ToList();
                if (found.Count == 0)
                {
                    found = create().ToList();
                    list.AddRange(found);
                }
                return found;
            }
        }

        /// <summary>
        /// The greatest value over the items, or 0 for none.
        /// </summary>
        public float DisconnectLine(Func<T, float> value)
        {
            lock (list)
                return list.Count == 0 ? 0 : list.Max(value);
        }

        /// <summary>
        /// Sorts the items (stable); true when the order changed.
        /// </summary>
        public bool IncreaseAddin(IComparer<T> comparer)
        {
            lock (list)
            {
                var sorted = list.OrderBy(item => item, comparer).ToList();
                if (sorted.SequenceEqual(list))
                    return false;
                list.Clear();
                list.AddRange(sorted);
                return true;
            }
        }
    }
}
