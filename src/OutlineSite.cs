/*
 * Allocates a SerializableSettings array of the given length; a negative length throws
 * OverflowException.
 */
using System.Windows;
using Seldevel.Common;

namespace IxdaRex
{
    internal sealed class OutlineSite
    {
        internal static SerializableSettings[] PublishIcon(int nameID)
        {
            return new SerializableSettings[nameID];
        }
    }
}
