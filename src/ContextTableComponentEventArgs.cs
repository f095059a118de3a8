/*
 * Returns the runtime type handle of the WPF DataGridCell type, obtained via typeof.
 */
using System;
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class ContextTableComponentEventArgs
    {
        internal static RuntimeTypeHandle PublishIcon()
        {
            return typeof(DataGridCell).TypeHandle;
        }
    }
}
