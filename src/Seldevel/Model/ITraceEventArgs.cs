using System;

namespace Seldevel.Model
{
	/// <summary>
	/// One hop's result in one trace; RouteHosts is set only when the route changed.
	/// </summary>
	public interface ITraceEventArgs
	{
		string CollectorID { get; set; }
		int HostID { get; set; }
		DateTime TraceDate { get; set; }
		TimeSpan TraceInterval { get; set; }
		int HopNumber { get; set; }
		bool TraceComplete { get; set; }
		int[] RouteHosts { get; set; }
		float Latency { get; set; }
		long TraceNumber { get; set; }
	}
}
