/*
 * Holds one static, assembly-wide sequence of Task objects, which is null until some code assigns
 * it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class StoreFactory
    {
        internal static IEnumerable<Task> keywordsList;
    }
}
