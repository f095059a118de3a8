/*
 * Declares a callback that reports a collection change as its NotifyCollectionChangedAction plus
 * the affected items.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace IxdaRex
{
    public delegate void FormDictionary<nameID>(NotifyCollectionChangedAction action, IList<nameID> items);
}
