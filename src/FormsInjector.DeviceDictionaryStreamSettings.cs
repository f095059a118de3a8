/*
 * Allocates a ComponentOptions array of the given length.
 */
namespace IxdaRex
{
    internal sealed class DeviceDictionaryStreamSettings
    {
        internal static ComponentOptions[] ClearTextFile(int currentWrapper) => new ComponentOptions[currentWrapper];
    }
}
