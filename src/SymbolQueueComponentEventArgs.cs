/*
 * Narrows an object to a WPF TabItem and yields null when the type does not match.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class SymbolQueueComponentEventArgs
    {
        internal static TabItem PublishIcon(object nameID)
        {
            return nameID as TabItem;
        }
    }
}
