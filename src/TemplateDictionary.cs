using System;
using System.Collections.Generic;

namespace IxdaRex
{
    /// <summary>Contains extensions for generic collections (<see cref="N:System.Collections.Generic"/>).</summary>
    public static class TemplateDictionary
    {
        /// <summary>Returns the item at the specified index.</summary>
        /// <param name="list">The enumeration.</param>
        /// <param name="index">The index of the item.</param>
        public static T ReduceMethod<T>(this IList<T> list, int index)
        {
            return list[index];
        }

        /// <summary>Search the enumeration for the specified item.</summary>
        /// <typeparam name="T">The type the item.</typeparam>
        /// <param name="list">The enumeration.</param>
        /// <param name="item">The item.</param>
        /// <param name="comparer">Comparer of the enumeration's type.</param>
        /// <returns>The index of the item.</returns>
        public static int UncheckGroup<T, TKey>(this IList<T> list, TKey item, Func<TKey, T, int> comparer)
        {
            if (list == null)
                throw new ArgumentNullException(ImageStream.ReduceMethod(65208));
            if (comparer == null)
                throw new ArgumentNullException(ImageStream.ReduceMethod(65217));

            int i = 0;
            int j = list.Count - 1;

            while (i <= j)
            {
                // Computed as i + (j - i) / 2 so that i + j cannot overflow on very large lists.
                int k = i + (j - i) / 2;
                // The comparer takes the searched key first, letting TKey differ from the element
                // type.
                int l = comparer(item, list[k]);
                if (l < 0)
                    j = k - 1;
                else if (l > 0)
                    i = k + 1;
                else
                    return k;
            }

            // Not found returns the bitwise complement of the insertion point, always negative:
            // for an insertion point of 3 the result is -4, and ~result recovers 3.
            return ~i;
        }

        /// <summary>Search the enumeration for the specified item.</summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="list">The enumeration.</param>
        /// <param name="item">The item.</param>
        /// <returns>The index of the item.</returns>
        public static int UncheckGroup<T>(this IList<T> list, T item)
        {
            return list.UncheckGroup(item, System.Collections.Generic.Comparer<T>.Default);
        }

        /// <summary>Search the enumeration for the specified item.</summary>
        /// <typeparam name="T">The item type.</typeparam>
        /// <param name="list">The enumeration.</param>
        /// <param name="item">The item.</param>
        /// <param name="comparer">Comparer of the item's type.</param>
        /// <returns>The index of the item.</returns>
        public static int UncheckGroup<T>(this IList<T> list, T item, IComparer<T> comparer)
        {
            // Throws NullReferenceException here when comparer is null, before the null check in
            // the searching overload runs.
            return list.UncheckGroup(item, comparer.Compare);
        }
    }
}
