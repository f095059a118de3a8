/*
 * Adds extension methods for lists and read-only collections: running an action over every item,
 * sorting a list in place by swapping neighbours, and copying a list into a new array with one
 * more item at the end.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex {
    public static class PackageEditor {
        /// <summary>
        /// Runs the action once for each item, in the collection's enumeration order.
        /// </summary>
        public static void ResolvePlugin<T>(this System.Collections.Generic.IReadOnlyCollection<T> source, System.Action<T> action) {
            foreach (T item in source) {
                action(item);
            }
        }

        /// <summary>Sorts a list using the provided comparer, or the default comparer when none is given.</summary>
        /// <returns>True if sort performed. False if list was already sorted.</returns>
        public static bool DeleteAspect<T>(this System.Collections.Generic.List<T> list, System.Collections.Generic.IComparer<T> comparer) {
            // Turns true on the first swap; a list that was already in order returns false.
            bool swapped = false;
            System.Collections.Generic.IComparer<T> activeComparer = comparer ?? System.Collections.Generic.Comparer<T>.Default;
            int pass = 0;
            // A list with 0 or 1 items skips the loop and returns false.
            while (pass < list.Count - 1) {
                // Each pass carries the element at pass + 1 leftward into the sorted prefix; for
                // [3, 1, 2], pass 0 gives [1, 3, 2] and pass 1 gives [1, 2, 3], so the method
                // returns true.
                for (int index = pass + 1; index > 0; index--) {
                    // Only a result above zero causes a swap, so equal elements keep their order
                    // and the sort is stable.
                    if (activeComparer.Compare(list[index - 1], list[index]) > 0) {
                        T temp = list[index - 1];
                        list[index - 1] = list[index];
                        list[index] = temp;
                        swapped = true;
                    }
                }
                pass++;
            }
            return swapped;
        }

        public static T[] TestDialog<T>(this System.Collections.Generic.IList<T> list, T item) {
            // The array has one extra slot; the source list is not changed.
            T[] result = new T[list.Count + 1];
            list.CopyTo(result, 0);
            // The new item goes in the last slot, after the copied elements.
            result[list.Count] = item;
            return result;
        }
    }
}
