// Stand-in licence server: runs RefusingLicenseServer until the process is stopped (Ctrl-C).
// Usage: mono LicenseServer.exe [port]
using System;
using System.Threading;

namespace LicenseServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            using (var server = new RefusingLicenseServer(port))
            {
                Console.WriteLine("Licence server stand-in refusing every request at " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
