namespace IxdaRex
{
    using System.Collections.Generic;

    public static class ConditionManager
    {
        // Returns the element of the list at the given index.
        public static T ClearTextFile<T>(
            this IList<T> list,
            int index)
        {
            return list[index];
        }

        /// <summary>
        /// Searches a sorted <see cref="IList{T}"/> for a value using the custom binary search.
        /// </summary>
        /// <typeparam name="T">The type of the elements of the list.</typeparam>
        /// <typeparam name="TValue">The type of the element being searched.</typeparam>
        /// <param name="list">The sorted <see cref="IList{T}"/> to search.</param>
        /// <param name="value">The element to search for.</param>
        /// <param name="comparer">Returns a negative number for the left side, a positive number for the right side or 0 for a match.</param>
        /// <returns>The zero-based index of item in the sorted <see cref="IList{T}"/>, if item is found.
        /// Otherwise, a negative number that is the bitwise complement of the index of the next element.</returns>
        public static int CopyPciture<T, TValue>(this IList<T> list, TValue value, System.Func<TValue, T, int> comparer)
        {
            if (list == null)
            {
                throw new System.ArgumentNullException(StoreTree.ClearTextFile(65208));
            }

            if (comparer == null)
            {
                throw new System.ArgumentNullException(StoreTree.ClearTextFile(65217));
            }

            // With an empty list high starts at -1, so the loop never runs.
            int low = 0;
            int high = list.Count - 1;

            while (low <= high)
            {
                // Written this way rather than (low + high) / 2 so the sum cannot overflow int on
                // very large lists.
                int middle = low + ((high - low) / 2);
                int comparison = comparer(value, list[middle]);
                if (comparison < 0)
                {
                    high = middle - 1;
                }
                else if (comparison > 0)
                {
                    low = middle + 1;
                }
                else
                {
                    return middle;
                }
            }

            // low is where value would be inserted; the complement is always negative, even for
            // index 0 (~0 is -1). An empty list returns -1.
            return ~low;
        }

        public static int CopyPciture<T>(this IList<T> list, T value) => CopyPciture(list, value, Comparer<T>.Default);

        /// <summary>
        /// Throws NullReferenceException rather than ArgumentNullException when comparer is null,
        /// because comparer.Compare is read first.
        /// </summary>
        public static int CopyPciture<T>(this IList<T> list, T value, IComparer<T> comparer) => CopyPciture(list, value, comparer.Compare);
    }
}
