/*
 * Converts an object to Win32Exception with as, so other exception types and non-exceptions both
 * give null.
 */
using System.ComponentModel;

namespace IxdaRex
{
    internal sealed class ProjectLayoutDeviceStream
    {
        internal static Win32Exception ReduceMethod(object keywordsList)
        {
            return keywordsList as Win32Exception;
        }
    }
}
