using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace IxdaRex
{
	/// <summary>
	/// The pinger of a local scan's subnet sweep (Probe.PingNetwork): one ICMP echo per address,
	/// answered with the reply's address and round trip, or a failed reply. The system picks the
	/// source address by its routes, which for an interface's own subnet is that interface's.
	/// </summary>
	public class SubnetPinger : NetworkResolver
	{
		private static readonly int Timeout = 1000;

		public async Task<Reply> ReduceMethod(IPAddress target, IPAddress source, ManualResetEventSlim waitHandle, CancellationToken cancellationToken)
		{
			try
			{
				cancellationToken.ThrowIfCancellationRequested();
				using (var ping = new Ping())
				{
					var reply = await ping.SendPingAsync(target, Timeout);
					if (reply.Status != IPStatus.Success)
						return new Reply(target, reply.Status.ToString());
					return new Reply(target, reply.Address, TimeSpan.FromMilliseconds(reply.RoundtripTime), null);
				}
			}
			catch (Exception ex)
			{
				// The sweep waits for every address, so a failure is a failed reply.
				return new Reply(target, ex.Message);
			}
		}

		public void Dispose()
		{
		}
	}
}
