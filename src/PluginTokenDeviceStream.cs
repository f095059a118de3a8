/*
 * Holds one static enumerator over exceptions; MoveNext must run before Current is read.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class PluginTokenDeviceStream
    {
        internal static IEnumerator<Exception> keywordsList;
    }
}
