// Stand-in for the maker's support-ticket server, which can't be had. It listens on 127.0.0.1 and
// takes the multipart form a ticket is posted as: each ticket goes into a folder of its own
// ("ticket-1", "ticket-2", ...), its text fields into fields.json (field name to text, with the
// request's User-Agent) and each file part into a file of its own name. It answers with the
// number it gave the ticket.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace SupportServer
{
    public class TicketStore : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private int tickets;

        /// <summary>
        /// Listens on the given port of 127.0.0.1, or on a free one when the port is 0, and stores
        /// tickets under folder.
        /// </summary>
        public TicketStore(string folder, int port = 0)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Folder);
            if (port == 0)
                port = FreePort();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        public string Folder { get; private set; }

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
                try
                {
                    Answer(context, 200, "Ticket " + Store(context.Request) + " received.");
                }
                catch (Exception ex)
                {
                    Answer(context, 400, ex.Message);
                }
            }
        }

        private int Store(HttpListenerRequest request)
        {
            if (request.HttpMethod != "POST" || request.ContentType == null || !request.ContentType.StartsWith("multipart/form-data"))
                throw new InvalidOperationException("A ticket is a multipart form POST.");
            var content = new StreamContent(request.InputStream);
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(request.ContentType);
            var parts = content.ReadAsMultipartAsync().Result;

            int number = Interlocked.Increment(ref tickets);
            string folder = Path.Combine(Folder, "ticket-" + number);
            Directory.CreateDirectory(folder);
            var fields = new Dictionary<string, string> { ["User-Agent"] = request.UserAgent };
            foreach (var part in parts.Contents)
            {
                var disposition = part.Headers.ContentDisposition;
                string name = disposition.Name?.Trim('"');
                string fileName = disposition.FileName?.Trim('"');
                if (string.IsNullOrEmpty(fileName))
                    fields[name] = part.ReadAsStringAsync().Result;
                else
                    File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(fileName)), part.ReadAsByteArrayAsync().Result);
            }
            File.WriteAllText(Path.Combine(folder, "fields.json"), JsonConvert.SerializeObject(fields, Formatting.Indented));
            return number;
        }

        private static void Answer(HttpListenerContext context, int status, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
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
