using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    /// <summary>
    /// A static, secondary class to add certain functionality to another class.
    /// </summary>
    public static class DeviceTable
    {
        /// <summary>
        /// Method to return the highest qualified member of a list, based on some predetermined criteria. If two objects have the same value,
        /// takes the first object found in the index.
        /// </summary>
        /// <typeparam name="TSource">The type of the list items.</typeparam>
        /// <typeparam name="TKey">Any type that can be sorted.</typeparam>
        /// <param name="source">An IEnumerable type</param>
        /// <param name="selector">An Func lambda expression</param>
        /// <returns>The maximum value. This is not returned by reference</returns>
        public static TSource LoadConnection<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
        {
            if (source == null)
            {
                throw new NullReferenceException(MemoryTree.SplitSymbol(63144) );
            }

            // OrderByDescending is a stable sort, so among equal keys the first in source order
            // wins. An empty source gives default(TSource), and the whole sequence is sorted, O(n
            // log n).
            return source.OrderByDescending(selector).FirstOrDefault();
        }


        /// <summary>
        /// Method to return the lowest qualified member of a list, based on some predetermined criteria. If two objects have the same value,
        /// takes the first object found in the index.
        /// </summary>
        /// <typeparam name="TSource">The type of the list items.</typeparam>
        /// <typeparam name="TKey">Any type that can be sorted.</typeparam>
        /// <param name="source">An IEnumerable type</param>
        /// <param name="selector">An Func lambda expression</param>
        /// <returns>The minimum value. This is not returned by reference</returns>
        public static TSource RegisterIcon<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
        {
            if (source == null)
            {
                throw new NullReferenceException(MemoryTree.SplitSymbol(63144));
            }

            // Stable ascending sort; ties keep the earliest item, and an empty source gives
            // default(TSource).
            return source.OrderBy(selector).FirstOrDefault();
        }
    }
}
