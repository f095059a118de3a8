/*
 * Narrows an object to ComboBoxSentinelItem with the as operator, so a null input or any other
 * type yields null rather than throwing.
 */
using System.Windows;
using System.Windows.Controls;
using Binding = System.Windows.Data.Binding;
using BindingMode = System.Windows.Data.BindingMode;

namespace IxdaRex
{
    internal sealed class StubAttribute
    {
        internal static IxdaRex.WPF.ComboBoxSentinelItem PublishIcon(object nameID)
        {
            return nameID as IxdaRex.WPF.ComboBoxSentinelItem;
        }
    }
}
