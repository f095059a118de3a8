/*
 * Declares event delegates for trace events, hop rows, the start of the next trace and collector
 * status, and static slots for a timer, a pinger and a grouping enumerator.
 */
namespace IxdaRex
{
	public delegate void TraceEventHandler(Seldevel.Model.ITraceEventArgs args);

	internal sealed class ComponentResolver
	{
		/// <summary>
		/// A System.Threading.Timer calls back on a thread-pool thread rather than the UI thread,
		/// and this static field keeps it reachable, so it is not collected while assigned.
		/// </summary>
		internal static System.Threading.Timer Value;
	}

	public delegate void HopRowHandler(IxdaRex.WPF.HopRow row);

	internal sealed class ComponentAttributeDeviceStream
	{
		internal static IPinger Value;
	}

	internal sealed class FunctionFactoryDeviceStream
	{
		internal static System.Collections.Generic.IEnumerator<System.Linq.IGrouping<string, string>> Value;
	}

	public delegate void NextTraceStartedHandler(Seldevel.Model.INextTraceStartedEventArgs args);

	public delegate void CollectorStatusChangedHandler(Seldevel.Controller.ICollectorStatusEventArgs status);

	public delegate void CollectorStatusHandler(Seldevel.Controller.ICollectorStatusEventArgs args);
}
