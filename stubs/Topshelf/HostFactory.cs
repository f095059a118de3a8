// Stand-in for Topshelf (the served 3.1.4 does not run the service here: see the README). HostFactory.Run configures a service and
// runs it in the console: it calls Start, waits for Ctrl-C or SIGTERM, then calls Stop. The verbs that
// need the Windows service manager (install, uninstall, start, stop) report that it is not available.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Topshelf.HostConfigurators;

namespace Topshelf
{
    public static class HostFactory
    {
        public static TopshelfExitCode Run(Action<HostConfigurator> configure)
        {
            var host = new ConsoleHost();
            TopshelfExitCode rc;
            try
            {
                configure(host);
                rc = host.Run();
            }
            catch (Exception ex)
            {
                host.Error("The service host failed: " + ex);
                rc = TopshelfExitCode.AbnormalExit;
            }
            Environment.ExitCode = (int)rc;
            return rc;
        }
    }

    public static class HostConfiguratorExtensions
    {
        public static HostConfigurator Service<T>(this HostConfigurator configurator) where T : class, ServiceControl, new()
        {
            ((ConsoleHost)configurator).ServiceFactory = () => new T();
            return configurator;
        }

        /// <summary>The account a service manager would run the service under; the console host runs as the caller.</summary>
        public static HostConfigurator RunAsLocalSystem(this HostConfigurator configurator)
        {
            return configurator;
        }

        /// <summary>Topshelf.NLog: the host logs through the given factory.</summary>
        public static HostConfigurator UseNLog(this HostConfigurator configurator, NLog.LogFactory factory)
        {
            ((ConsoleHost)configurator).Logger = factory.GetLogger("Topshelf");
            return configurator;
        }
    }

    internal sealed class ConsoleHost : HostConfigurator, HostControl
    {
        private static readonly string[] Verbs = { "install", "uninstall", "start", "stop", "run", "help" };

        private readonly Dictionary<string, Action<string>> definitions = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase);
        private string verb = "run";
        private string description;
        private string displayName;
        private string serviceName;

        internal Func<ServiceControl> ServiceFactory { get; set; }

        internal NLog.Logger Logger { get; set; }

        public void AddCommandLineDefinition(string name, Action<string> callback)
        {
            definitions[name] = callback;
        }

        /// <summary>
        /// A verb is written bare (install) or as a switch naming the service (-installservice);
        /// -name:value calls the definition registered under name. Tokens of neither kind belong to
        /// the host program and are left alone.
        /// </summary>
        public void ApplyCommandLine()
        {
            foreach (var arg in Environment.GetCommandLineArgs().Skip(1))
            {
                var token = arg.TrimStart('-', '/');
                var colon = token.IndexOf(':');
                if (colon > 0 && arg.StartsWith("-") && definitions.TryGetValue(token.Substring(0, colon), out var callback))
                {
                    callback(token.Substring(colon + 1));
                    continue;
                }

                var lower = token.ToLowerInvariant();
                var found = Verbs.FirstOrDefault(v => lower == v || lower == v + "service");
                if (found != null)
                    verb = found;
            }
        }

        public void SetDescription(string description)
        {
            this.description = description;
        }

        public void SetDisplayName(string name)
        {
            displayName = name;
        }

        public void SetServiceName(string name)
        {
            serviceName = name;
        }

        internal TopshelfExitCode Run()
        {
            switch (verb)
            {
                case "help":
                    Console.WriteLine($"{displayName} ({serviceName}): {description}");
                    Console.WriteLine("Verbs: run (default), install, uninstall, start, stop, help");
                    return TopshelfExitCode.Ok;
                case "run":
                    return RunInConsole();
                default:
                    Error($"Cannot {verb} the service '{serviceName}': the Windows service manager is not available on this machine. Run the service in the console instead.");
                    return TopshelfExitCode.ServiceControlRequestFailed;
            }
        }

        private TopshelfExitCode RunInConsole()
        {
            if (ServiceFactory == null)
            {
                Error("No service was configured.");
                return TopshelfExitCode.AbnormalExit;
            }

            var stopRequested = new ManualResetEvent(false);
            ConsoleCancelEventHandler onCancel = (sender, e) =>
            {
                e.Cancel = true;
                stopRequested.Set();
            };
            Console.CancelKeyPress += onCancel;
            try
            {
                foreach (var signal in new[] { TerminationSignal("SIGTERM"), TerminationSignal("SIGINT") })
                {
                    if (signal != null)
                        new Thread(() => { if (signal.WaitOne()) stopRequested.Set(); }) { IsBackground = true }.Start();
                }
                var service = ServiceFactory();
                Info($"Starting {displayName} ({serviceName}) in the console; Ctrl-C or SIGTERM stops it.");
                if (!service.Start(this))
                {
                    Error("The service did not start.");
                    return TopshelfExitCode.AbnormalExit;
                }
                Info("The service is running.");

                stopRequested.WaitOne();

                Info("Stopping the service.");
                var stopped = service.Stop(this);
                Info("The service has stopped.");
                return stopped ? TopshelfExitCode.Ok : TopshelfExitCode.AbnormalExit;
            }
            finally
            {
                Console.CancelKeyPress -= onCancel;
            }
        }

        /// <summary>
        /// A Unix signal (SIGTERM, or SIGINT where no console delivers Ctrl-C) as a wait handle,
        /// through Mono's Mono.Posix when it is there.
        /// </summary>
        private static WaitHandle TerminationSignal(string name)
        {
            try
            {
                var signalType = Type.GetType("Mono.Unix.UnixSignal, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
                var signumType = Type.GetType("Mono.Unix.Native.Signum, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
                if (signalType == null || signumType == null)
                    return null;
                return (WaitHandle)Activator.CreateInstance(signalType, Enum.Parse(signumType, name));
            }
            catch
            {
                return null;
            }
        }

        private void Info(string message)
        {
            Console.WriteLine(message);
            Logger?.Info(message);
        }

        internal void Error(string message)
        {
            Console.Error.WriteLine(message);
            Logger?.Error(message);
        }
    }
}
