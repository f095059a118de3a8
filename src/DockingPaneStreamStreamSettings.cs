/*
 * Returns the runtime type handle of DeviceService, taken from typeof at compile time.
 */
namespace IxdaRex
{
    internal sealed class DockingPaneStreamStreamSettings
    {
        internal static System.RuntimeTypeHandle ClearTextFile() => typeof(DeviceService).TypeHandle;
    }
}
