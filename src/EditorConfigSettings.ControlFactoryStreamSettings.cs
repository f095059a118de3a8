/*
 * Resets the caller's TaskAwaiter of an ISessionSnapshot array to its default value through the
 * ref parameter.
 */
namespace IxdaRex
{
    internal sealed class ControlFactoryStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Persistence.ISessionSnapshot[]> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<Seldevel.Persistence.ISessionSnapshot[]>);
    }
}
