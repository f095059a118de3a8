/*
 * Adds an extension that takes every item a dataflow source can hand over right now, without
 * waiting.
 */
using System.Collections.Generic;
using System.Threading.Tasks.Dataflow;

namespace IxdaRex
{
    static class MenuItemDesigner
    {
        public static bool ReduceMethod<T>(
            this IReceivableSourceBlock<T> source,
            out IList<T> items)
        {
            IList<T> received = new List<T>();

            T item;

            // TryReceive returns false once nothing is available, which ends the loop.
            while (source.TryReceive(out item))
            {
                received.Add(item);
            }

            // items is always set, to an empty list when nothing arrived.
            items = received;
            return items.Count > 0;
        }
    }
}
