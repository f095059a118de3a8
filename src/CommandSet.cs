/*
 * Casts an object to a WPF DataGrid with as, yielding null otherwise.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class CommandSet
    {
        internal static DataGrid ReduceMethod(object keywordsList)
        {
            return keywordsList as DataGrid;
        }
    }
}
