/*
 * Overwrites the referenced WINDOWPLACEMENT variable from IxdaRex.WPF.Helpers with its default
 * value.
 */
using IxdaRex.WPF.Helpers;

namespace IxdaRex
{
    internal sealed class RegistrySetDeviceStream
    {
        internal static void ReduceMethod(ref WINDOWPLACEMENT keywordsList)
        {
            keywordsList = default(WINDOWPLACEMENT);
        }
    }
}
