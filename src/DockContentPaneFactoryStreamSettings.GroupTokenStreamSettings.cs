/*
 * Resets the caller's TaskAwaiter of ExceptionBundle to its default value by writing through the
 * ref parameter.
 */
using Seldevel.ExceptionManagement;

namespace IxdaRex
{
    internal sealed class GroupTokenStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<ExceptionBundle> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<Seldevel.ExceptionManagement.ExceptionBundle>);
    }
}
