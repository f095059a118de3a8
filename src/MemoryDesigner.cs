/*
 * Stands in for a packet generator without any network: sending only signals akx and hands each
 * packet to the aku delegate, and a response appears only when BuildSolution is called.
 * EnablePlugin blocks until a send signals akx. Start, Stop and EnsureStarted do nothing, and
 * IsOverScheduled is always false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.PacketGenerator;

namespace IxdaRex {
	public class MemoryDesigner : IPacketGenerator {
		#region Members
		public const string keywordsList = "UnitTester";

		decimal packetsSent;
		Action threadPrioritySetter;

		public PartitionService aku;
		#endregion

		#region Constructor
		public MemoryDesigner() {
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the number of pings sent
		/// </summary>
		public decimal PacketsSent { get { return packetsSent; } set { packetsSent = value; } }
		/// <summary>
		/// A method set in the configuration, to set thread priority externally.
		/// </summary>
		public Action ThreadPrioritySetter { get { return threadPrioritySetter; } set { threadPrioritySetter = value; } }

		public bool IsOverScheduled { get { return false; } }
		#endregion

		#region Events
		public event EventHandler<PacketInformation> OnPacketResponse;

		public event AspectAttribute ContextException;
		#endregion

		#region Methods
		/// <summary>
		/// akx is set once per packet, but because it is an auto-reset event, several sets before a
		/// wait release only one EnablePlugin call.
		/// </summary>
		public void SendPackets(params PacketInformation[] packets) {
			foreach(var packet in packets) {
				akx.Set();
				if (aku != null) {
					aku(packet);
				}
			}
		}

		/// <summary>
		/// Waits one millisecond and then raises OnPacketResponse with the same packet, on the
		/// caller's thread.
		/// </summary>
		public void BuildSolution(PacketInformation packet) {
			Thread.Sleep(1);

			OnPacketResponse(this, packet);
		}

		public AutoResetEvent akx = new AutoResetEvent(false);
		public void EnablePlugin() {
			akx.WaitOne();
		}

		#region Empty
		public void EnsureStarted() {
		}
		#endregion

		public TaskCompletionSource<PacketInformation> aky = new TaskCompletionSource<PacketInformation>();

		public void Start() {
		}

		public void Stop() {
		}
		#endregion
	}
}
