/*
 * Tests whether the first DateTimeOffset is earlier as an instant, so 10:00+02:00 precedes
 * 09:00+00:00.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Windows;

namespace IxdaRex
{
    internal sealed class ComponentLoader
    {
        internal static bool ReduceMethod(DateTimeOffset keywordsList, DateTimeOffset pathHandle)
        {
            return keywordsList < pathHandle;
        }
    }
}
