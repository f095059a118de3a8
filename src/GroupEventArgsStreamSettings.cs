/*
 * Casts an object to DeviceStream, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class GroupEventArgsStreamSettings
    {
        internal static DeviceStream ClearTextFile(object currentWrapper) => (DeviceStream)currentWrapper;
    }
}
