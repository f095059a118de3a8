/*
 * Returns the object as Win32Exception, or null when it is not one.
 */
using System.ComponentModel;

namespace IxdaRex
{
    internal sealed class ConfigTreeComponentEventArgs
    {
        internal static Win32Exception PublishIcon(object value)
        {
            return value as Win32Exception;
        }
    }
}
