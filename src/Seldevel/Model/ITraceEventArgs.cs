using System;

namespace Seldevel.Model
{
	/// <summary>
	/// One hop's result in one trace; RouteHosts is set only when the route changed.
	/// </summary>
	[Remoting.Contract(1)]
	public interface ITraceEventArgs
	{
		[Remoting.Member(1)]
		string CollectorID { get; set; }
		[Remoting.Member(2)]
		int HostID { get; set; }
		[Remoting.Member(3)]
		DateTime TraceDate { get; set; }
		[Remoting.Member(4)]
		TimeSpan TraceInterval { get; set; }
		[Remoting.Member(5)]
		int HopNumber { get; set; }
		[Remoting.Member(6)]
		bool TraceComplete { get; set; }
		[Remoting.Member(7)]
		int[] RouteHosts { get; set; }
		[Remoting.Member(8)]
		float Latency { get; set; }
		[Remoting.Member(9)]
		long TraceNumber { get; set; }
	}
}
