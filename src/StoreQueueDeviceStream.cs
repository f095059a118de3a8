/*
 * Holds one internal static MigrationResult slot that the whole assembly shares.
 */
using IxdaRex.WPF.LegacyMigrations;

namespace IxdaRex
{
    internal sealed class StoreQueueDeviceStream
    {
        internal static MigrationResult keywordsList;
    }
}
