/*
 * Declares handler delegates for changes in session persistence mode, trace interval and dynamic
 * DNS mode, and for a sentinel going offline, each taking one event-args object. It also keeps
 * static slots for hub client settings, sentinel info and a combo box sentinel item.
 */
namespace IxdaRex
{
	public delegate void PersistenceModeChangedHandler(Seldevel.Controller.ISessionPersistenceModeChangedEventArgs args);

	public delegate void TraceIntervalChangedHandler(Seldevel.Controller.ITraceIntervalChangedArgs interval);

	public delegate void DynamicDnsModeChangedHandler(Seldevel.Controller.ISessionDynamicDnsModeChangedEventArgs args);

	public delegate void SentinelOfflineHandler(Seldevel.Controller.ISentinelOfflineNotificationArgs args);

	internal sealed class FunctionDictionaryDeviceStream
	{
		internal static Seldevel.Controller.MagHubClientSettings Value;
	}

	internal sealed class LineManagerDeviceStream
	{
		internal static Seldevel.Controller.ClientSentinelInfo Value;
	}

	internal sealed class FormType
	{
		internal static IxdaRex.WPF.ComboBoxSentinelItem Value;
	}
}
