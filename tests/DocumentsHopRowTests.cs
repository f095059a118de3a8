using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using IxdaRex.WPF;
using Seldevel.Controller;
using Seldevel.Model;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The trace window's hop rows from a running trace of the service, through the remote API as
    /// the window reaches it (ServerConnection): the engine's route and its hosts fill the trace graph rows (ProjectSet) as the trace graph model does, and the grid's
    /// rows (HopRow) show them, with no WPF type loaded.
    /// </summary>
    public class DocumentsHopRowTests
    {
        [Fact]
        public async Task HopRowsShowTheRouteOfARunningTrace()
        {
            var dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-documents-" + Guid.NewGuid().ToString("N"));
            var program = new Uri(typeof(MethodQueue).Assembly.CodeBase).LocalPath;
            var start = new ProcessStartInfo("mono", $"\"{program}\" /service") { UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["IXDAREX_DATA"] = dataFolder;
            using (var service = System.Diagnostics.Process.Start(start))
            {
                var running = new ManualResetEventSlim();
                service.OutputDataReceived += (s, e) => { if (e.Data == "The service is running.") running.Set(); };
                service.BeginOutputReadLine();
                try
                {
                    Assert.True(running.Wait(TimeSpan.FromSeconds(60)), "running");
                    using (var connection = await ServerConnection.Connect("127.0.0.1", 9636))
                    {
                        var server = connection.PingServer;
                        // The route of the new trace, as the engine stores it.
                        var routes = new System.Collections.Concurrent.ConcurrentDictionary<string, int[]>();
                        server.RouteChangedEvent += args => routes.TryAdd(args.CollectionID, args.HostIDs);
                        var id = server.CreateNewTrace("127.0.0.1", IPAddress.Parse("127.0.0.1"), null, null, TimeSpan.FromMilliseconds(200), null, true);
                        var collector = server.GetCollectorByID(id);
                        int[] route = null;
                        for (int i = 0; i < 50 && !routes.TryGetValue(id, out route); i++)
                            await Task.Delay(200);
                        Assert.NotNull(route);

                        // The collector's hop events reach the UI (the trace window's view model
                        // feeds its trace graph model from them).
                        var hop = new TaskCompletionSource<ITraceEventArgs>();
                        collector.TraceHopEvent += args => hop.TrySetResult(args);
                        Assert.True(hop.Task.Wait(TimeSpan.FromSeconds(10)), "hop event");
                        Assert.Equal(id, hop.Task.Result.CollectorID);

                        // One row per hop of the route, each taking its host and whether it is the
                        // target, as OptionsTable.HidePage fills them.
                        IHost[] hosts = collector.GetHosts(route);
                        IHost target = collector.GetTargetHost();
                        var rows = hosts.Select((host, n) =>
                        {
                            var graphRow = new ProjectSet(n + 1);
                            graphRow.Reset();
                            graphRow.Collector = collector;
                            graphRow.Update(n + 1, host.HostID == target.HostID, host);
                            return new HopRow(graphRow, null, null);
                        }).ToList();

                        var row = Assert.Single(rows);
                        Assert.Equal(1, row.Hop);
                        Assert.Equal(IPAddress.Parse("127.0.0.1"), row.IP);
                        Assert.Equal(target.HostID, row.Host.HostID);
                        Assert.True(row.TraceGraphRow.IsEndPoint, "end point");
                        Assert.Equal(id, row.Collector.CollectorID);

                        // A later route's row is shown through the change notifications.
                        string changed = "none";
                        row.PropertyChanged += (s, e) => changed = e.PropertyName;
                        row.TraceGraphRow.Update(1, true, collector.GetHost(target.HostID));
                        row.FireChangeNotifications();
                        Assert.Null(changed);

                        server.CloseCollector(id);
                    }
                }
                finally
                {
                    service.Kill();
                    service.WaitForExit();
                    if (Directory.Exists(dataFolder))
                        Directory.Delete(dataFolder, true);
                }
            }
        }
    }
}
