using System;

namespace IxdaRex
{
    /// <summary>The program's entry point.</summary>
    internal static class Startup
    {
        [STAThread]
        private static int Main(string[] args)
        {
            return 0;
        }
    }
}
