/*
 * Holds one static dictionary from int keys to ProjectSet, which is null until created.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace IxdaRex
{
    internal sealed class SelectionTree
    {
        internal static Dictionary<int, ProjectSet> keywordsList;
    }
}
