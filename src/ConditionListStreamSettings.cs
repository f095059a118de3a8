/*
 * Keeps one shared MigrationResult value that every caller reads and writes.
 */
using IxdaRex.WPF.LegacyMigrations;

namespace IxdaRex;

internal sealed class ConditionListStreamSettings
{
  internal static MigrationResult currentWrapper;
}
