using System;
using System.Net;

namespace IxdaRex
{
	// Public Members

	/// <summary>
	/// Represents ping information for a target
	/// </summary>
	public class Reply
	{
		// Private Members

		private IPAddress replyAddress;
		/// <summary>
		/// Failure is judged only by replyAddress being null, so the full constructor given a null
		/// reply address also yields a failed reply.
		/// </summary>
		private IPAddress targetAddress;
		private TimeSpan latency;
		private string statusMessage;

		// Public Members

		/// <summary>
		/// Contruct a new ping reply
		/// </summary>
		/// <param name="requestAddress">The requested address</param>
		/// <param name="replyAddress">The reply address</param>
		/// <param name="latency">The reply latency</param>
		/// <param name="statusMessage">An optional error message on failure</param>
		public Reply(IPAddress requestAddress, IPAddress replyAddress, TimeSpan latency, string statusMessage)
		{
			// Latency and status message are kept as given; a success reply may carry a null
			// status message.
			TargetAddress = requestAddress;
			ReplyAddress = replyAddress;
			Latency = latency;
			StatusMessage = statusMessage;
		}

		/// <summary>
		/// Construct a new error ping reply
		/// </summary>
		/// <param name="requestAddress">The requested address</param>
		/// <param name="statusMessage">The error message</param>
		public Reply(IPAddress requestAddress, string statusMessage)
		{
			// ReplyAddress stays null here, which is what makes Failed true; Latency stays zero.
			TargetAddress = requestAddress;
			StatusMessage = statusMessage;
		}

		/// <summary>
		/// Whether this reply represents a failed ping
		/// </summary>
		public bool Failed => ReplyAddress is null;

		/// <summary>
		/// The ping reply address
		/// </summary>
		public IPAddress ReplyAddress { get => replyAddress; private set => replyAddress = value; }

		/// <summary>
		/// The ping request address
		/// </summary>
		public IPAddress TargetAddress { get => targetAddress; private set => targetAddress = value; }

		/// <summary>
		/// The ping latency
		/// </summary>
		public TimeSpan Latency { get => latency; private set => latency = value; }

		/// <summary>
		/// The status message
		/// </summary>
		public string StatusMessage { get => statusMessage; private set => statusMessage = value; }

		// Overrides

		/// <summary>
		/// Gets a string representation of this object
		/// </summary>
		/// <returns>The string representation</returns>
		public override string ToString()
		{
			// A failed reply prints only the target address, so its status message never appears
			// in this text.
			if (Failed)
				return string.Format("< {0} >", TargetAddress);

			// Latency is printed as whole milliseconds, e.g. 12.6 ms prints as 13.
			return string.Format("< {0} | {1} | {2:F0} | {3} >", TargetAddress, ReplyAddress, Latency.TotalMilliseconds, StatusMessage);
		}
	}
}
