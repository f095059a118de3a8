/*
 * Resets an awaiter of an AddressMatcher task to its default, leaving it referencing no task.
 */
namespace IxdaRex
{
    internal sealed class PluginListDeviceStream
    {
        internal static void ReduceMethod(ref System.Runtime.CompilerServices.TaskAwaiter<MacAddressVendorLookup.AddressMatcher> keywordsList)
        {
            keywordsList = default(System.Runtime.CompilerServices.TaskAwaiter<MacAddressVendorLookup.AddressMatcher>);
        }
    }
}
