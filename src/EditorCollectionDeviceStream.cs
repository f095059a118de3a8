/*
 * Returns an array's length as nuint, e.g. 3 elements give 3; a null array throws
 * NullReferenceException.
 */
using System;
using System.Windows;

namespace IxdaRex
{
    sealed class EditorCollectionDeviceStream
    {
        internal static nuint ReduceMethod (Seldevel.NetworkDiscovery.DeviceInfoColumnType[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
