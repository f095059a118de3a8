/*
 * True when the two strings differ by ordinal value; two nulls compare equal.
 */
namespace IxdaRex
{
    internal sealed class DeviceType
    {
        internal static bool ClearTextFile(string currentWrapper, string handlerInitialized) => currentWrapper != handlerInitialized;
    }
}
