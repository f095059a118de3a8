/*
 * Holds one shared static MigrationResult reference, null until it is assigned.
 */
using IxdaRex.WPF.LegacyMigrations;

namespace IxdaRex
{
    internal sealed class DatabaseSetComponentEventArgs
    {
        internal static MigrationResult nameID;
    }
}
