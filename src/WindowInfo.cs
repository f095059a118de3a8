using System.Net.Sockets;

namespace IxdaRex
{
    class ActivatorAttribute : Remoting.TransportPacket
    {
        public WindowInfo Client;
        /// <summary>
        /// Pairs received bytes with the client they came from.
        /// </summary>
        public ActivatorAttribute(WindowInfo client, byte[] bytes, Remoting.TransportDirective directive) : base(bytes, directive)
        {
            this.Client = client;
        }
    }

    class WindowInfo : Remoting.ClientInfo
    {
        private TcpClient tcpClient;
        private NetworkStream stream;

        public WindowInfo() : base()
        {
        }

        public TcpClient TcpClient
        {
            get { return this.tcpClient; }
            // A null client or socket still sets EndPoint, using PaneType.keywordsList, so the
            // address never keeps a previous connection's value.
            set { this.tcpClient = value; this.EndPoint = value == null || value.Client == null ? PaneType.keywordsList : value.Client.RemoteEndPoint; }
        }

        public NetworkStream Steam
        {
            get { return this.stream; }
            set { this.stream = value; }
        }
    }
}
