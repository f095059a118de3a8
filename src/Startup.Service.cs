using System;
using System.ComponentModel;
using System.Threading;

using IxdaRex.WPF;

namespace IxdaRex
{
    internal static partial class Startup
    {
        /// <summary>
        /// The service host (Topshelf) runs on a thread of its own; this thread runs the
        /// application's dispatcher loop until StoreStream.Stop posts Shutdown, or the host ends.
        /// The exit code is the host's.
        /// </summary>
        static partial void RunService(AppArguments arguments, ref int exitCode)
        {
            MethodQueue.AppArguments = arguments;
            var app = new MethodQueue();

            var host = new Thread(() =>
            {
                try
                {
                    StoreStream.BatchBuildDirectory();
                }
                finally
                {
                    app.Shutdown();
                }
            })
            { Name = "Service host" };
            host.Start();

            app.Run();
            host.Join();
            exitCode = Environment.ExitCode;
        }

        static partial void RunServiceCommand(AppArguments arguments, ref int exitCode)
        {
            MethodQueue.AppArguments = arguments;
            switch (arguments.ServiceCommand)
            {
                case AppArguments.ActionVerb.InstallService:
                case AppArguments.ActionVerb.UninstallService:
                    StoreStream.CleanFile();
                    exitCode = Environment.ExitCode;
                    break;
                case AppArguments.ActionVerb.UpdateService:
                    try
                    {
                        StoreStream.AddOptions();
                        exitCode = 0;
                    }
                    catch (Win32Exception ex)
                    {
                        Console.Error.WriteLine("Cannot update the service: the Windows service manager is not available on this machine ({0}).", ex.Message);
                        exitCode = 1;
                    }
                    break;
                case AppArguments.ActionVerb.RegServer:
                    FunctionStream.ReduceMethod();
                    exitCode = 0;
                    break;
            }
        }
    }
}
