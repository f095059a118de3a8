using System.Net;
using System.Net.Sockets;
using Remoting;
using Xunit;

namespace IxdaRex.Tests
{
    public class TransportTests
    {
        [Fact]
        public void ReadBytesReportsAPeerThatClosesMidFrame()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            using (var client = new TcpClient())
            {
                client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                using (var server = listener.AcceptTcpClient())
                {
                    server.GetStream().Write(new byte[] { 1, 2, 3 }, 0, 3);
                    server.Close();
                    Assert.Equal(-1, TransportHelper.ReadBytes(client.GetStream(), new byte[5], 5));
                }
            }
            listener.Stop();
        }
    }
}
