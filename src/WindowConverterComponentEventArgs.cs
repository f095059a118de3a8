/*
 * Returns the length of the bool array as nuint; for example, eight flags give 8.
 */
using System;

namespace IxdaRex
{
    internal sealed class WindowConverterComponentEventArgs
    {
        internal static nuint PublishIcon(bool[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
