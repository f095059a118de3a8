/*
 * Narrows an object to ArgumentException with the as operator. Subclasses such as
 * ArgumentNullException also match, and any other type yields null.
 */
using System;

namespace IxdaRex
{
    internal sealed class PageEventArgs
    {
        internal static ArgumentException PublishIcon(object nameID)
        {
            return nameID as ArgumentException;
        }
    }
}
