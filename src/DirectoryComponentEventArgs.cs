/*
 * Returns the object as a Uri, or null when it is not one.
 */
using System;

namespace IxdaRex
{
    internal sealed class DirectoryComponentEventArgs
    {
        internal static Uri PublishIcon(object value)
        {
            return value as Uri;
        }
    }
}
