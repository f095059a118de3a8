/*
 * Callback type receiving a collection-change action and the affected typed items.
 */
using System.Collections.Specialized;
using System.Collections.Generic;

namespace IxdaRex {
    public delegate void DockingPaneDictionary<T>(NotifyCollectionChangedAction action, IList<T> items);
}
