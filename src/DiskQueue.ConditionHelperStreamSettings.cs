/*
 * Returns the runtime type handle of DeviceInfoColumnType, resolved at compile time through
 * typeof.
 */
namespace IxdaRex
{
    internal sealed class ConditionHelperStreamSettings
    {
        internal static System.RuntimeTypeHandle ClearTextFile() => typeof(Seldevel.NetworkDiscovery.DeviceInfoColumnType).TypeHandle;
    }
}
