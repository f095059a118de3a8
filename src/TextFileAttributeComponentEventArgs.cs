/*
 * Returns the length of the BitmapOptions.EmulatorCollection array as nuint; for example, an empty
 * array gives 0.
 */
using System;
using System.Windows;

namespace IxdaRex
{
    internal sealed class TextFileAttributeComponentEventArgs
    {
        internal static nuint PublishIcon(BitmapOptions.EmulatorCollection[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
