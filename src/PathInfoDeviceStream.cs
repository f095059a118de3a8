/*
 * Holds one assembly-wide static list of exceptions, which is null until some code creates it.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class PathInfoDeviceStream
    {
        internal static List<Exception> keywordsList;
    }
}
