/*
 * Resets the caller's TaskAwaiter of PacketInformation to its default value by writing through the
 * ref parameter.
 */
namespace IxdaRex
{
    internal sealed class FormScopeStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<Seldevel.PacketGenerator.PacketInformation> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<Seldevel.PacketGenerator.PacketInformation>);
    }
}
