/*
 * Casts an object to a WPF ListBoxItem with as, yielding null otherwise.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class AddinSetDeviceStream
    {
        internal static ListBoxItem ReduceMethod(object keywordsList)
        {
            return keywordsList as ListBoxItem;
        }
    }
}
