/*
 * Casts an object to AggregateException with as, yielding null otherwise.
 */
using System;

namespace IxdaRex
{
    internal sealed class IconScope
    {
        internal static AggregateException ClearTextFile(object currentWrapper) => currentWrapper as AggregateException;
    }
}
