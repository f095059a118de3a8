/*
 * Note severity: Info is 0 and the default, and Warning is 1.
 */
namespace IxdaRex.WPF.LegacyMigrations
{
    public enum MigrationNoteType
    {
        Info,
        Warning
    }
}
