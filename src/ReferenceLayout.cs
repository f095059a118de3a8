/*
 * Holds one static Predicate<object>, which is null until some code assigns a test.
 */
using System;

namespace IxdaRex
{
    internal sealed class ReferenceLayout
    {
        internal static Predicate<object> keywordsList;
    }
}
