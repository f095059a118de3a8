namespace IxdaRex
{
    /// <summary>
    /// Texts of the engine's plug-ins and watchdogs. Only the members the built code reads are
    /// here; the column and statistic names BookmarkFactory and PluginParameters read are not.
    /// </summary>
    internal static class PluginStringConstants
    {
        internal static string ui_frozen_message => "The user interface stopped responding.";
    }
}
