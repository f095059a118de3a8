using IxdaRex;
using System;

namespace Remoting
{
    public partial class BasicTcpServer
    {
        /// <summary>
        /// Writes one queued frame to its client: the directive byte, the payload length and the
        /// payload (a null payload is sent as length 0). A client that has gone is closed.
        /// </summary>
        private void ProcessClientQueueCommand(ActivatorAttribute item)
        {
            var bytes = item.Bytes ?? new byte[0];
            var header = new byte[5];
            header[0] = (byte)item.Directive;
            BitConverter.GetBytes(bytes.Length).CopyTo(header, 1);
            try
            {
                item.Client.Steam.Write(header, 0, 5);
                item.Client.Steam.Write(bytes, 0, bytes.Length);
                item.Client.Steam.Flush();
                SendSocketEvent(SocketEventType.Sent, null, bytes.Length, sendQueue.Count);
            }
            catch (Exception)
            {
                CloseClientConnection(item.Client);
            }
        }
    }
}
