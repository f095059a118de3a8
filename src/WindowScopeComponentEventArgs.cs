/*
 * Returns the length of the DialogSettings.LineStack array as nuint; a null array throws
 * NullReferenceException.
 */
using System;
using IxdaRex.WPF;
using Seldevel.Common;

namespace IxdaRex
{
    internal sealed class WindowScopeComponentEventArgs
    {
        internal static nuint PublishIcon(DialogSettings.LineStack[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
