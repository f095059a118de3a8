/*
 * Converts an object to a WPF DataGridRow with as, and gives null for cells, headers or other
 * objects.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class StubOptionsDeviceStream
    {
        internal static DataGridRow ReduceMethod(object keywordsList)
        {
            return keywordsList as DataGridRow;
        }
    }
}
