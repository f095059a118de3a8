// Stand-in for the licence server, which can't be had. It listens on 127.0.0.1 and answers every
// request with HTTP 403 and an empty body: it never sends a licence bundle.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LicenseServer
{
    public class RefusingLicenseServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private int requests;

        /// <summary>
        /// Listens on the given port of 127.0.0.1, or on a free one when the port is 0.
        /// </summary>
        public RefusingLicenseServer(int port = 0)
        {
            if (port == 0)
                port = FreePort();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        /// <summary>
        /// How many requests have been refused.
        /// </summary>
        public int Requests => requests;

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Interlocked.Increment(ref requests);
                context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                context.Response.ContentLength64 = 0;
                context.Response.Close();
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
