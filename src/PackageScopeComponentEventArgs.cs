/*
 * Resets the caller's awaiter for a MigrationResult task to its default value, which drops the
 * task reference it held.
 */
using System.Runtime.CompilerServices;
using IxdaRex.WPF.LegacyMigrations;

namespace IxdaRex
{
    internal sealed class PackageScopeComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<MigrationResult> nameID)
        {
            nameID = new TaskAwaiter<MigrationResult>();
        }
    }
}
