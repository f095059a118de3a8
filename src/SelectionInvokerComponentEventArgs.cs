/*
 * Holds one shared static WPF DependencyObject reference, null until it is assigned.
 */
using System.Windows;

namespace IxdaRex
{
    internal sealed class SelectionInvokerComponentEventArgs
    {
        internal static DependencyObject nameID;
    }
}
