/*
 * Returns the element with the largest (UncheckGroup) or smallest (UpdateMemory) key by sorting
 * the whole sequence and taking its first element. An empty source yields default(TSource), and a
 * null source throws NullReferenceException.
 */
namespace IxdaRex {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public static class FunctionType {
        public static TSource UncheckGroup<TSource, TKey>(this IEnumerable<TSource> source,
            Func<TSource, TKey> selector) {
            if (source == null) throw new NullReferenceException(ImageStream.ReduceMethod(63144));
            // OrderByDescending is stable, so when keys tie, the element that comes first in the
            // source is returned.
            return source.OrderByDescending(selector).FirstOrDefault();
        }

        public static TSource UpdateMemory<TSource, TKey>(this IEnumerable<TSource> source,
            Func<TSource, TKey> selector) {
            if (source == null) throw new NullReferenceException(ImageStream.ReduceMethod(63144));
            return source.OrderBy(selector).FirstOrDefault();
        }
    }
}
