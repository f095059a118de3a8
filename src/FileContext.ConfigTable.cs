/*
 * Casts an object to BaseConfiguration, throwing InvalidCastException for unrelated types.
 */
namespace IxdaRex
{
    internal sealed class ConfigTable
    {
        internal static Seldevel.Settings.BaseConfiguration ClearTextFile(object currentWrapper) => (Seldevel.Settings.BaseConfiguration)currentWrapper;
    }
}
