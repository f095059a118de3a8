using System;

using IxdaRex.WPF;

namespace IxdaRex
{
    /// <summary>
    /// The program's entry point. It reads the command line (AppArguments) and hands over to the
    /// service commands, the service, or the user interface. Each of these lives in a file of its
    /// own (Startup.Service.cs, the UI's Startup.UI.cs), so the service path never compiles or
    /// loads a WPF type, and a build without a part still starts the others.
    /// </summary>
    internal static partial class Startup
    {
        /// <summary>The exit code left when the part asked for is not in this build.</summary>
        private const int PartNotBuilt = 3;

        [STAThread]
        private static int Main(string[] args)
        {
            var arguments = AppArguments.Parse();

            int exitCode = PartNotBuilt;
            if (arguments.ServiceCommand != AppArguments.ActionVerb.None)
                RunServiceCommand(arguments, ref exitCode);
            else if (arguments.EngineMode == AppArguments.EngineModeValue.Service)
                RunService(arguments, ref exitCode);
            else
                RunUserInterface(arguments, ref exitCode);

            if (exitCode == PartNotBuilt)
                Console.Error.WriteLine("This build of IxdaRex does not hold that part of the program.");
            return exitCode;
        }

        /// <summary>-installservice, -uninstallservice, -updateservice, -regserver, -unregserver (Startup.Service.cs).</summary>
        static partial void RunServiceCommand(AppArguments arguments, ref int exitCode);

        /// <summary>/service: the engine without a user interface, run through Topshelf (Startup.Service.cs).</summary>
        static partial void RunService(AppArguments arguments, ref int exitCode);

        /// <summary>The UI modes (Auto, BuiltIn, BuiltInRemote, LocalService, Client): the WPF application and its main window (Startup.UI.cs).</summary>
        static partial void RunUserInterface(AppArguments arguments, ref int exitCode);
    }
}
