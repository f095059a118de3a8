/*
 * Casts an object to EmulatorSettings, throwing InvalidCastException on a type mismatch.
 */
namespace IxdaRex
{
    internal sealed class AssemblyDictionary
    {
        internal static EmulatorSettings PublishIcon(object value)
        {
            return (EmulatorSettings) value;
        }
    }
}
