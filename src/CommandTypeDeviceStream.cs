/*
 * Casts an object to System.Net.WebException with as, yielding null for other exception types.
 */
using System.Net.Http;

namespace IxdaRex
{
    internal sealed class CommandTypeDeviceStream
    {
        internal static System.Net.WebException ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Net.WebException;
        }
    }
}
