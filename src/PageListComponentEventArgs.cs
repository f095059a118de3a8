/*
 * Returns the length of the MethodInfo array as nuint; for example, four methods give 4.
 */
using System;
using System.Reflection;

namespace IxdaRex
{
    internal sealed class PageListComponentEventArgs
    {
        internal static nuint PublishIcon(MethodInfo[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
