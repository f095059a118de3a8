/*
 * Soft-casts objects to a pcap live device, resets a nullable collector status, and hard-casts to
 * a WMI ManagementObject, an alert-fired delegate and a ControlHtmlElement handler. The hard casts
 * throw InvalidCastException on a mismatched object, while the soft cast gives null.
 */
namespace IxdaRex
{
    internal sealed class OutlineOptions
    {
        internal static SharpPcap.LibPcap.LibPcapLiveDevice ReduceMethod(object keywordsList)
        {
            // Other capture device kinds give null.
            return keywordsList as SharpPcap.LibPcap.LibPcapLiveDevice;
        }
    }
    internal sealed class OutlineService
    {
        internal static void ReduceMethod(ref System.Nullable<Seldevel.Controller.CollectorStatus> keywordsList)
        {
            // Sets the value to null, so HasValue is false.
            keywordsList = default(System.Nullable<Seldevel.Controller.CollectorStatus>);
        }
    }
    internal sealed class OutlineStream
    {
        internal static System.Management.ManagementObject ReduceMethod(object keywordsList)
        {
            // Null passes through unchanged.
            return (System.Management.ManagementObject)keywordsList;
        }
    }
    internal sealed class OutlineType
    {
        internal static Seldevel.Alerts.ClientAlertActionFiredDelegate ReduceMethod(object keywordsList)
        {
            return (Seldevel.Alerts.ClientAlertActionFiredDelegate)keywordsList;
        }
    }
    internal sealed class PackageHelper
    {
        internal static System.Action<Seldevel.ScriptedDOMPage.ControlHtmlElement> ReduceMethod(object keywordsList)
        {
            return (System.Action<Seldevel.ScriptedDOMPage.ControlHtmlElement>)keywordsList;
        }
    }
}
