/*
 * Holds one static EventArgs, which is null until some code assigns it.
 */
using System;

namespace IxdaRex
{
    internal sealed class XmlFileSettings
    {
        internal static EventArgs keywordsList;
    }
}
