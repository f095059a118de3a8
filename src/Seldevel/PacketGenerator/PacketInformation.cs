using System;
using System.Net;
using System.Net.Sockets;
using IxdaRex;

namespace Seldevel.PacketGenerator
{
	/// <summary>
	/// One probe: what to send (target, hop, size, timeout, ToS, cargo) and what came back (reply
	/// address and latency in milliseconds, or a timeout). Timestamps are DateTime ticks (UTC).
	/// </summary>
	public class PacketInformation
	{
		public PacketInformation(string collectorID, DateTime traceDateTime, IPAddress targetAddress, string packetTypeID, ushort hop, int packetSize, TimeSpan timeout, TimeSpan timeToSend, byte toS, byte[] cargo, bool allowFragmentation)
		{
			CollectorID = collectorID;
			TraceDateTime = traceDateTime;
			TargetAddress = targetAddress;
			PacketTypeID = packetTypeID;
			Hop = hop;
			PacketSize = packetSize;
			Timeout = timeout;
			TimeToSend = timeToSend;
			ToS = toS;
			Cargo = cargo ?? new byte[0];
			AllowFragmentation = allowFragmentation;
			ReplyAddress = IPAddress.None;
			Latency = NetworkSet.userData;
		}

		public string CollectorID { get; private set; }
		public DateTime TraceDateTime { get; private set; }
		public IPAddress TargetAddress { get; private set; }
		public string PacketTypeID { get; private set; }
		public ushort Hop { get; private set; }
		public int PacketSize { get; private set; }
		public TimeSpan Timeout { get; private set; }
		public TimeSpan TimeToSend { get; private set; }
		public byte ToS { get; private set; }
		public byte[] Cargo { get; private set; }
		public bool AllowFragmentation { get; private set; }
		public IPacketGeneratorSettings GeneratorSettings { get; set; }

		public bool IsIPv6 => TargetAddress.AddressFamily == AddressFamily.InterNetworkV6;

		/// <summary>
		/// The probe that goes straight to the target with the full hop limit; it tells whether
		/// and how fast the target answers.
		/// </summary>
		public bool IsTargetProbe { get; private set; }

		public IPAddress ReplyAddress { get; private set; }
		public float Latency { get; private set; }
		public long TimeSent { get; private set; }
		public long TimeoutTimestamp { get; private set; }
		public string ErrorMessage { get; private set; }

		/// <summary>
		/// Set for a probe whose answer must be dropped with its whole trace.
		/// </summary>
		public bool IsIgnore { get; set; }

		public bool IsTimeout => NetworkSet.UncheckGroup(Latency);
		public bool IsNotParticipating => NetworkSet.IncreaseActivity(Latency);
		public bool IsTimeoutOrNotParticipating => NetworkSet.UpdateMemory(Latency);
		public bool IsTargetIP => TargetAddress.Equals(ReplyAddress);

		public void MakeTargetProbe()
		{
			IsTargetProbe = true;
			Hop = (ushort)ClientTable.keywordsList;
		}

		public void SetSentNow()
		{
			SetSentAtDate(DateTime.UtcNow, MethodSet.ReduceMethod());
		}

		/// <summary>
		/// Takes the send time from a capture date; the timeout runs from now.
		/// </summary>
		public void SetSentAtDate(DateTime sent, long now)
		{
			TimeSent = sent.ToUniversalTime().Ticks;
			TimeoutTimestamp = now + Timeout.Ticks;
		}

		public void SetDidTimeout()
		{
			Latency = NetworkSet.bal;
		}

		public void SetDidTimeout(string errorMessage)
		{
			ErrorMessage = errorMessage;
			SetDidTimeout();
		}

		public void SetLatency(float latency)
		{
			Latency = latency;
		}

		public void SetReplyAddress(IPAddress replyAddress)
		{
			ReplyAddress = replyAddress;
		}

		public void SetDidReplyAtTimestamp(long timestamp)
		{
			SetLatency((timestamp - TimeSent) / (float)TimeSpan.TicksPerMillisecond);
		}

		public void SetDidReplyAtDate(DateTime replied)
		{
			SetDidReplyAtTimestamp(replied.ToUniversalTime().Ticks);
		}

		public void SetDidReplyNow()
		{
			SetDidReplyAtTimestamp(MethodSet.ReduceMethod());
		}
	}
}
