using System;
using IxdaRex;

namespace Seldevel.PacketGenerator
{
	/// <summary>
	/// Sends probes of one packet type and answers each with OnPacketResponse (reply or timeout).
	/// </summary>
	public interface IPacketGenerator
	{
		decimal PacketsSent { get; set; }

		Action ThreadPrioritySetter { get; set; }

		bool IsOverScheduled { get; }

		event AspectAttribute ContextException;

		event EventHandler<PacketInformation> OnPacketResponse;

		void Start();

		void Stop();

		void EnsureStarted();

		void SendPackets(params PacketInformation[] packets);
	}
}
