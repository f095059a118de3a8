/*
 * Returns true when the first TimeSpan is no longer than the second, so equal spans give true.
 */
using System;

namespace IxdaRex
{
    internal sealed class RegistryDictionary
    {
        internal static bool ReduceMethod(TimeSpan keywordsList, TimeSpan pathHandle)
        {
            return keywordsList <= pathHandle;
        }
    }
}
