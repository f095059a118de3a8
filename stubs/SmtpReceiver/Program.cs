// Stand-in for a mail server: reads the host and port of the e-mail settings from the server's settings file
// (EmailSettings.SmtpServer and EmailSettings.ServerPort of server_settings.json; 25 when the port is left at its
// default) and receives mail there until stopped.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace SmtpReceiver
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: SmtpReceiver.exe <server_settings.json> <folder>");
                return 2;
            }
            var email = JObject.Parse(File.ReadAllText(args[0]))["EmailSettings"] as JObject;
            var host = (string)email?["SmtpServer"];
            var port = (int?)email?["ServerPort"] ?? 25;
            if (string.IsNullOrEmpty(host))
            {
                Console.Error.WriteLine("EmailSettings.SmtpServer is not set in " + args[0]);
                return 2;
            }
            using (var receiver = new SmtpReceiver(host, port, args[1]))
            {
                Console.WriteLine("Receiving mail on {0}:{1} into {2}", host, receiver.Port, Path.GetFullPath(args[1]));
                new ManualResetEvent(false).WaitOne();
            }
            return 0;
        }
    }
}
