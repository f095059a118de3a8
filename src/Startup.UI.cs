using System;

using IxdaRex.WPF;
using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// The user interface: the WPF application and its main window, with the engine in the mode
    /// the command line or the settings ask for. The engine modes and the command-line jobs are
    /// plain code the main window calls (Startup.Modes.cs).
    /// </summary>
    internal static partial class Startup
    {
        static partial void RunUserInterface(AppArguments arguments, ref int exitCode)
        {
            exitCode = RunApplication(arguments);
        }

        /// <summary>
        /// Creates the WPF application before anything subscribes to it, then the application
        /// object, the cleanup service and the main window, and runs the window's loop. On exit the
        /// connection and the engine are taken down.
        /// </summary>
        private static int RunApplication(AppArguments arguments)
        {
            MethodQueue.AppArguments = arguments;
            var application = new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose };
            var app = new MethodQueue();

            var cleanup = new BitmapQueue();
            cleanup.OrderIcon(MethodQueue.Logger);
            cleanup.SearchSelection(MethodQueue.Logger);
            cleanup.AddOptions(MethodQueue.Logger);
            MethodQueue.ExceptionHandler = cleanup;

            var settings = new SettingStorage(PackageManager.ProductInfo.AppDataFolder, MethodQueue.ReadResourceFile);
            var window = new MainWindow(settings, arguments, cleanup);
            application.Activated += (s, e) => MethodQueue.ApplicationIsActivated = true;
            application.Deactivated += (s, e) => MethodQueue.ApplicationIsActivated = false;
            application.Exit += (s, e) =>
            {
                window.Connection?.Dispose();
                app.ClearTemplate();
                cleanup.UnregisterView();
            };
            return application.Run(window);
        }
    }
}
