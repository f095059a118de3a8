/*
 * Resets the caller's TaskAwaiter of MigrationResult to its default value by writing through the
 * ref parameter.
 */
namespace IxdaRex
{
    internal sealed class DomainContextStreamSettings
    {
        internal static void ClearTextFile(ref System.Runtime.CompilerServices.TaskAwaiter<IxdaRex.WPF.LegacyMigrations.MigrationResult> currentWrapper) => currentWrapper = default(System.Runtime.CompilerServices.TaskAwaiter<IxdaRex.WPF.LegacyMigrations.MigrationResult>);
    }
}
