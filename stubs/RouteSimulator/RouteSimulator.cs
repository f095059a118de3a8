// Stand-in for the maker's simulation service, which is not served: the web service the simulator
// packet type (SimulatorPacketGen) asks for each probe. It listens on 127.0.0.1 and answers
// GET ?dst=<target>&ttl=<hop> with {"ip": "<address>", "latency": <ms>} from a route file, read at
// each request: one hop a line, its address and its latency in ms ("127.0.0.2 12.5"), or "*" for
// a hop that does not answer (latency -32768). A ttl past the last line answers as dst itself with
// the last line's latency.
// Usage: mono RouteSimulator.exe <route file> [port]   (runs until the process is stopped)
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RouteSimulator
{
    public class SimulationService : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// Listens on the given port of 127.0.0.1, or on a free one when the port is 0, and answers
        /// from routeFile.
        /// </summary>
        public SimulationService(string routeFile, int port = 0)
        {
            RouteFile = Path.GetFullPath(routeFile);
            if (port == 0)
                port = FreePort();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        public string RouteFile { get; private set; }

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: RouteSimulator.exe <route file> [port]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 0;
            using (var server = new SimulationService(args[0], port))
            {
                Console.WriteLine("Simulation service stand-in at " + server.Url + ", answering from " + server.RouteFile);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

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
                int status = 200;
                string text;
                try
                {
                    text = Probe(context.Request.QueryString["dst"], int.Parse(context.Request.QueryString["ttl"]));
                }
                catch (Exception ex)
                {
                    status = 400;
                    text = ex.Message;
                }
                byte[] body = Encoding.UTF8.GetBytes(text);
                context.Response.StatusCode = status;
                context.Response.ContentType = status == 200 ? "application/json" : "text/plain; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private string Probe(string dst, int ttl)
        {
            string[] lines = Array.FindAll(File.ReadAllLines(RouteFile), line => line.Trim().Length > 0);
            string[] hop = lines[Math.Min(ttl, lines.Length) - 1].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            string latency = hop[0] == "*" ? "-32768" : float.Parse(hop[1], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            string ip = ttl > lines.Length ? dst : hop[0] == "*" ? null : hop[0];
            return "{\"ip\": " + (ip == null ? "null" : "\"" + ip + "\"") + ", \"latency\": " + latency + "}";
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
