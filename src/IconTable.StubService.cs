using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Seldevel.PacketGenerator;

namespace IxdaRex {
	public partial class IconTable {
		partial class StubService {
			/// <summary>
			/// Puts the probe in a free port slot of a socket of this interface for its port range,
			/// binding a new socket to the interface's address when all are full.
			/// </summary>
			public ActionTable ClearTextFile(PacketInformation packet, out ushort port) {
				ushort low = 0, high = 0;
				packet.GetTargetPortRange(ref low, ref high);
				List<ActionTable> sockets = packet.IsIPv6 ? socketsIPv6 : socketsIPv4;
				foreach (var entry in sockets) {
					if (entry.IsWithinPortRange(ref low, ref high) && (port = entry.TryAddPacketToSlot(packet)) != 0)
						return entry;
				}

				var created = new ActionTable(low, high);
				created.Socket = new Socket(packet.TargetAddress.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
				created.Socket.Bind(new IPEndPoint(UdpErrorSockets.LocalAddressFor(packet.TargetAddress), 0));
				created.WsaEvent = UdpErrorSockets.EventSelect(created.Socket);
				sockets.Add(created);
				port = created.TryAddPacketToSlot(packet);
				TrySendCallback(created);
				return created;
			}
		}
	}
}
