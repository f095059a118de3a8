/*
 * Migration categories numbered 0 to 7 in declared order, with Generic first as the default.
 */
namespace IxdaRex.WPF.LegacyMigrations
{
    public enum MigrationOption
    {
        Generic,
        Email,
        WebServer,
        General,
        NamedConfigs,
        Alerts,
        TargetHistory,
        Workspace
    }
}
