// Stand-in for a mail server (none can be had here): a small SMTP receiver for loopback addresses only. It speaks
// HELO/EHLO, MAIL, RCPT, DATA, RSET, NOOP and QUIT, offers no STARTTLS and no AUTH, and writes each message it
// receives, as sent, to <folder>/<n>.eml.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpReceiver
{
    public sealed class SmtpReceiver : IDisposable
    {
        private readonly TcpListener listener;
        private readonly string folder;
        private int count;

        public SmtpReceiver(string host, int port, string folder)
        {
            var address = IPAddress.Parse(host);
            if (!IPAddress.IsLoopback(address))
                throw new ArgumentException("The receiver listens on loopback addresses only, not " + host);
            this.folder = folder;
            Directory.CreateDirectory(folder);
            listener = new TcpListener(address, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "SMTP receiver" }.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Dispose()
        {
            listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                try
                {
                    writer.WriteLine("220 localhost SMTP receiver ready");
                    bool haveSender = false, haveRecipient = false;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var verb = line.Split(' ')[0].ToUpperInvariant();
                        switch (verb)
                        {
                            case "EHLO":
                                writer.WriteLine("250-localhost");
                                writer.WriteLine("250 8BITMIME");
                                break;
                            case "HELO":
                                writer.WriteLine("250 localhost");
                                break;
                            case "MAIL":
                                haveSender = true;
                                haveRecipient = false;
                                writer.WriteLine("250 OK");
                                break;
                            case "RCPT":
                                if (!haveSender)
                                {
                                    writer.WriteLine("503 MAIL first");
                                    break;
                                }
                                haveRecipient = true;
                                writer.WriteLine("250 OK");
                                break;
                            case "DATA":
                                if (!haveRecipient)
                                {
                                    writer.WriteLine("503 RCPT first");
                                    break;
                                }
                                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                                var message = new StringBuilder();
                                while ((line = reader.ReadLine()) != null && line != ".")
                                    message.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                                var file = Path.Combine(folder, Interlocked.Increment(ref count) + ".eml");
                                File.WriteAllText(file + ".part", message.ToString(), Encoding.ASCII);
                                File.Move(file + ".part", file);
                                haveSender = haveRecipient = false;
                                writer.WriteLine("250 OK queued as " + Path.GetFileName(file));
                                break;
                            case "RSET":
                                haveSender = haveRecipient = false;
                                writer.WriteLine("250 OK");
                                break;
                            case "NOOP":
                                writer.WriteLine("250 OK");
                                break;
                            case "QUIT":
                                writer.WriteLine("221 Bye");
                                return;
                            default:
                                writer.WriteLine("502 Command not implemented");
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
