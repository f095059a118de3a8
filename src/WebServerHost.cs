/*
 * Keeps at most one Kestrel web host per process in static fields, and all reads and writes of
 * those fields happen under syncRoot. Start builds the host from the stored server settings and
 * registers the caller's objects as singletons. Stop shuts the host down and clears the running
 * flag. UpdateSettings hands new settings to the live host's provider, and has no effect before
 * Start or after Stop.
 */
using System;

using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Seldevel.Settings.Server;
using Seldevel.WebInterface.Services;

namespace IxdaRex {
    public static class WebServerHost {

        static IWebHost host;
        static bool running;
        static int port;
        static object syncRoot = new object();

        
        public static bool IsRunning {
            get {
                lock (syncRoot) {
                    return running;
                }
            }
        }


        public static int Port {
            get {
                lock (syncRoot) {
                    return port;
                }
            }
        }


        public static void UpdateSettings(WebServerSettings settings)
        {
            lock (syncRoot) {
                // IsRunning locks syncRoot again, but Monitor locks are re-entrant, so this nested
                // lock succeeds on the same thread.
                if (!IsRunning)
                {
                    return;
                }
                // This is the same provider instance registered in Start, so the authentication
                // middleware reads the new credentials on its next request.
                host.Services.GetRequiredService<WebServerSettingsProvider>().Update(settings);
            }
        }

        public static void Stop()
        {
            lock (syncRoot) {
                if (running) {
                    // Signals the application's stopping events before Dispose releases the
                    // server.
                    host.Services.GetService<IApplicationLifetime>().StopApplication();
                    host.Dispose();
                    host = QueueLoader.keywordsList;
                    running = false;
                }
            }
        }

        public static void Start(Seldevel.Controller.ServerConnection connection, Seldevel.Settings.SettingStorage settingStorage, CanvasCreationDelegate createCanvas, string contentRoot, Action<Exception> onError)
        {
            lock (syncRoot)
            {
                if (running)
                {
                    throw new Exception("The service is already running.");
                }

                WebServerSettings settings = settingStorage.GetServerSettings().WebServerSettings;

                // The port is recorded before the build, so Port reports the new value even if
                // building or starting then throws.
                port = settings.Port;

                var urls = TreeNodeQueue.ReduceMethod(1);
                urls[0] = $"http://*:{port}";

                host = new WebHostBuilder()
                    .UseUrls(urls)
                    .UseKestrel()
                    .ConfigureServices(services => {
                        // These instances are shared by every request, and WebStartup resolves the
                        // settings provider from these registrations.
                        services.AddSingleton(new ErrorReporter(onError));
                        services.AddSingleton(new CanvasCreationService(createCanvas));
                        services.AddSingleton(new WebServerSettingsProvider(settings));
                        services.AddSingleton(connection);
                        services.AddSingleton(settingStorage);

                        services.AddSingleton<DirectoryType>();
                        services.AddSingleton<RegistryInfo>();
                    })
                    .UseContentRoot(contentRoot)
                    .UseStartup<WebStartup>()
                    .Build();

                host.Start();

                var environment = host.Services.GetService<IHostingEnvironment>();
                var appLifeTime = host.Services.GetService<IApplicationLifetime>();

                Console.WriteLine($"Environment: {environment.EnvironmentName}");
                Console.WriteLine($"contentroot: {environment.ContentRootPath}");

                var serverAddressesFeature = host.ServerFeatures.Get<IServerAddressesFeature>();
                // Without the addresses feature the fallback list is used, and a null list skips
                // the logging.
                var addresses = serverAddressesFeature == null ? EmulatorManager.keywordsList : serverAddressesFeature.Addresses;
                if (addresses != null)
                {
                    foreach (var address in addresses)
                    {
                        Console.WriteLine($"Now listening on url address: {address}");
                    }
                }
                // This is set only after the host has started, so a failed start leaves running
                // false and Stop will not touch the host.
                running = true;
            }
        }
    }
}
