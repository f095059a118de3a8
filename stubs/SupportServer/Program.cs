// Stand-in support-ticket server: runs TicketStore until the process is stopped (Ctrl-C).
// Usage: mono SupportServer.exe <folder for tickets> [port]
using System;
using System.Threading;

namespace SupportServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: SupportServer.exe <folder for tickets> [port]");
                return 2;
            }
            int port = args.Length > 1 ? int.Parse(args[1]) : 0;
            using (var server = new TicketStore(args[0], port))
            {
                Console.WriteLine("Support server stand-in at " + server.Url + ", storing tickets in " + server.Folder);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
