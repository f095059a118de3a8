/*
 * Returns the length of an ISquad array as nuint, e.g. 5 for five elements.
 */
using System;
using Seldevel.Model;
using Seldevel.Persistence;

namespace IxdaRex
{
    sealed class EmulatorSettingsDeviceStream
    {
        internal static nuint ReduceMethod (ISquad[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
