/*
 * Holds one static reflection FieldInfo array, which is null until some code assigns it.
 */
using System.Reflection;

namespace IxdaRex
{
    internal sealed class ServerLayoutDeviceStream
    {
        internal static FieldInfo[] keywordsList;
    }
}
