/*
 * Returns the length of a ClientSentinelInfo array from Seldevel.Controller as nuint; a null array
 * throws NullReferenceException.
 */
using System;

namespace IxdaRex
{
    internal sealed class StoreLayoutDeviceStream
    {
        internal static nuint ReduceMethod(Seldevel.Controller.ClientSentinelInfo[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
