/*
 * Narrows an object to a WPF TabControl and yields null when the object is not one.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class MemoryAttributeComponentEventArgs
    {
        internal static TabControl PublishIcon(object nameID)
        {
            return nameID as TabControl;
        }
    }
}
