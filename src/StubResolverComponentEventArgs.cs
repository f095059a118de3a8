/*
 * Holds one shared static AggregateException reference, null until it is assigned.
 */
using System;

namespace IxdaRex
{
    internal sealed class StubResolverComponentEventArgs
    {
        internal static AggregateException nameID;
    }
}
