/*
 * Resets the caller's ILicense TaskAwaiter variable to its default value by writing through the
 * ref parameter.
 */
namespace IxdaRex
{
    internal sealed class DeviceFactoryStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Licensing.ILicense> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Licensing.ILicense>);
    }
}
