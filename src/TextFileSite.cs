/*
 * Holds one static sequence of Type objects, which is null until some code assigns it.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class TextFileSite
    {
        internal static IEnumerable<Type> keywordsList;
    }
}
