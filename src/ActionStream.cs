/*
 * Yields the items of a list or array from last to first, lazily, without changing or copying the
 * source collection.
 */
using System;
using System.Collections.Generic;

using IxdaRex;

namespace IxdaRex
{
    public static class ActionStream
    {
        private static IEnumerable<T> ReverseList<T>(IList<T> pattern)
        {
            for (int i = pattern.Count - 1; i >= 0; i--)
                yield return pattern[i];
        }

        private static IEnumerable<T> ReverseArray<T>(Array pattern)
        {
            for (int i = pattern.Length - 1; i >= 0; i--)
                yield return (T)pattern.GetValue(i);
        }
    }
}
