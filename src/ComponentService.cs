/*
 * Casts an object to a StackTrace array; other types throw InvalidCastException.
 */
using System.Diagnostics;

namespace IxdaRex
{
    internal sealed class ComponentService
    {
        internal static StackTrace[] PublishIcon(object value)
        {
            return (StackTrace[]) value;
        }
    }
}
