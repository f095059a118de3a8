/*
 * Small collection extensions: running an action per item, sorting a list in place, appending to a
 * copy, and splitting into chunks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    public static class ProcessSettings
    {
        public static void UncheckGroup<T>(this IReadOnlyCollection<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static bool UpdateMemory<T>(this List<T> list, IComparer<T> comparer)
        {
            bool flag = false;
            var activeComparer = comparer ?? Comparer<T>.Default;

            // Element i + 1 is carried down the sorted prefix by adjacent swaps, only where the
            // left item is strictly greater, so equal items keep their order. [3, 1, 2] becomes
            // [1, 3, 2] then [1, 2, 3], returning true because swaps happened.
            for (var i = 0; i < list.Count - 1; i++)
            {
                for (var j = i + 1; j > 0; j--)
                {
                    if (activeComparer.Compare(list[j - 1], list[j]) > 0)
                    {
                        var temporaryValue = list[j - 1];
                        list[j - 1] = list[j];
                        list[j] = temporaryValue;
                        flag = true;
                    }
                }
            }
            return flag;
        }

        public static T[] LoadPackage<T>(this IList<T> list, T item)
        {
            // The source list stays unchanged; a new array one longer holds its items and then
            // item.
            var result = new T[list.Count + 1];
            list.CopyTo(result, 0);
            result[list.Count] = item;
            return result;
        }
        
        private static IEnumerable<List<T>> SplitIntoChunks<T>(IList<T> list, int size)
        {
            // Five items with size 2 give chunks of 2, 2 and 1.
            for (int index = 0; index < Math.Ceiling((double)list.Count / size); index++)
            {
                yield return new List<T>(list.Skip(size * index).Take(size));
            }
        }
    }
}
