/*
 * Resets the caller's TaskAwaiter of IZeroconfHost to its default value through the ref parameter.
 */
using Zeroconf;

namespace IxdaRex
{
    internal sealed class EmulatorTokenStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<IZeroconfHost> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<Zeroconf.IZeroconfHost>);
    }
}
