using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using IxdaRex.WPF;
using Seldevel.Controller;
using Seldevel.Model;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The trace window's hop rows from a running trace of the service, through the remote API as
    /// the window reaches it (ServerConnection): the route and per-hop statistics (GetTraceStats)
    /// fill the trace graph rows (ProjectSet) as the trace graph model does, and the grid's rows
    /// (HopRow) show them, with no WPF type loaded.
    /// </summary>
    public class DocumentsHopRowTests
    {
        [Fact]
        public async Task HopRowsShowTheRouteAndStatisticsOfARunningTrace()
        {
            using (var service = await EngineService.Start())
            {
                ICollector collector = service.Trace("127.0.0.1");
                var hop = new TaskCompletionSource<ITraceEventArgs>();
                collector.TraceHopEvent += args => hop.TrySetResult(args);
                IRouteHostStats stats = service.TraceAndPause(collector, 3);
                // The hop events the window's view model feeds its trace graph model from reach the UI.
                Assert.True(hop.Task.Wait(TimeSpan.FromSeconds(10)));

                // One row per hop of the route, each with its host, whether it is the target, and
                // its statistics, as OptionsTable.HidePage and TestDirectory fill them.
                IHost target = collector.GetTargetHost();
                var rows = collector.GetHosts(stats.RouteHosts).Select((host, n) =>
                {
                    var graphRow = new ProjectSet(n + 1);
                    graphRow.Reset();
                    graphRow.Collector = collector;
                    graphRow.Update(n + 1, host.HostID == target.HostID, host);
                    graphRow.UpdateStats(stats.Stats.Single(stat => stat.HostID == host.HostID));
                    return new HopRow(graphRow, null, null);
                }).ToList();

                var row = Assert.Single(rows);
                Assert.Equal(1, row.Hop);
                Assert.Equal(IPAddress.Parse("127.0.0.1"), row.IP);
                Assert.True(row.TraceGraphRow.IsEndPoint);
                Assert.True(row.TraceGraphRow.TotalPacketCount >= 3);
                Assert.Equal(0f, row.TraceGraphRow.PacketLoss);
                Assert.InRange(row.TraceGraphRow.Average, 0f, 400f);

                // A later update of its row is shown through the change notifications.
                string changed = "none";
                row.PropertyChanged += (s, e) => changed = e.PropertyName;
                row.FireChangeNotifications();
                Assert.Null(changed);
            }
        }
    }
}
