/*
 * Returns the object as MethodInfo, or null when it is not a MethodInfo.
 */
using System.Reflection;

namespace IxdaRex
{
    internal sealed class AspectOptionsComponentEventArgs
    {
        internal static MethodInfo PublishIcon(object value)
        {
            return value as MethodInfo;
        }
    }
}
