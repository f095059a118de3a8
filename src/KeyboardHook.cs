/*
 * Resets a HopRow list enumerator and converts objects to a ProcessQueue handler, a SettingsBase
 * and an alert log delegate. Only PluginStream tests softly; the two delegate casts throw on a
 * mismatch.
 */
namespace IxdaRex
{
    internal sealed class PluginSettingsDeviceStream
    {
        internal static void ReduceMethod(ref System.Collections.Generic.List<IxdaRex.WPF.HopRow>.Enumerator keywordsList)
        {
            // A default List enumerator is tied to no list and has no current element.
            keywordsList = default(System.Collections.Generic.List<IxdaRex.WPF.HopRow>.Enumerator);
        }
    }
    internal sealed class PluginSite
    {
        internal static System.Action<ProcessQueue> ReduceMethod(object keywordsList)
        {
            return (System.Action<ProcessQueue>)keywordsList;
        }
    }
    internal sealed class PluginStream
    {
        internal static Seldevel.Settings.SettingsBase ReduceMethod(object keywordsList)
        {
            return keywordsList as Seldevel.Settings.SettingsBase;
        }
    }
    internal sealed class PluginTree
    {
        internal static Seldevel.Alerts.AlertLogEventDelegate ReduceMethod(object keywordsList)
        {
            return (Seldevel.Alerts.AlertLogEventDelegate)keywordsList;
        }
    }
}
