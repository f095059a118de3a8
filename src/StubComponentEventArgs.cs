/*
 * Returns the length of the ComboBoxItem array as nuint; for example, three items give 3.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class StubComponentEventArgs
    {
        internal static nuint PublishIcon(ComboBoxItem[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
