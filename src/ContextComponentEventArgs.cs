/*
 * Returns the length of an array of Func<string> delegates as nuint.
 */
using System;

namespace IxdaRex
{
    internal sealed class ContextComponentEventArgs
    {
        internal static nuint PublishIcon(Func<string>[] array)
        {
            return (nuint) array.Length;
        }
    }
}
