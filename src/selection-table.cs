/*
 * Generic collection-change callback receiving the NotifyCollectionChangedAction and the affected
 * items as an IList.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    public delegate void SelectionTable<keywordsList>(System.Collections.Specialized.NotifyCollectionChangedAction action, IList<keywordsList> items);
}
