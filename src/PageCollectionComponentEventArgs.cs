/*
 * Holds one shared static list of tasks yielding SelectionTree, null until assigned.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxdaRex
{
    internal sealed class PageCollectionComponentEventArgs
    {
        internal static List<Task<SelectionTree>> nameID;
    }
}
