using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace IxdaRex
{
	/// <summary>
	/// Pings one address of a subnet sweep (Probe.PingNetwork): the target, the local address it
	/// is sent from, a handle that paces the sends, and the sweep's cancellation.
	/// </summary>
	public interface NetworkResolver : IDisposable
	{
		Task<Reply> ReduceMethod(IPAddress target, IPAddress source, ManualResetEventSlim waitHandle, CancellationToken cancellationToken);
	}
}
