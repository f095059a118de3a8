using System.Net;
using IxdaRex.WPF;
using Seldevel.Model;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The trace window's hop rows as the grid binds them, filled from the engine's hosts through
    /// the trace graph row (ProjectSet), with no WPF type loaded.
    /// </summary>
    public class DocumentsHopRowTests
    {
        [Fact]
        public void HopRowShowsTheHostOfItsTraceGraphRow()
        {
            var hosts = new Hosts();
            var router = hosts.GetOrAddHost(string.Empty, IPAddress.Parse("198.51.100.2"), string.Empty);
            var target = hosts.GetOrAddHost(string.Empty, IPAddress.Parse("203.0.113.2"), string.Empty);
            hosts.SetTargetHost(target);

            var graphRow = new ProjectSet(1);
            graphRow.Update(1, false, router);
            var row = new HopRow(graphRow, null, null);
            string changed = "none";
            row.PropertyChanged += (s, e) => changed = e.PropertyName;

            Assert.Same(router, row.Host);
            Assert.Equal(1, row.Hop);
            Assert.Equal(IPAddress.Parse("198.51.100.2"), row.IP);

            graphRow.Update(2, true, target);
            row.FireChangeNotifications();

            Assert.Null(changed);
            Assert.Same(target, row.Host);
            Assert.Equal(2, row.Hop);
            Assert.Equal(target.PreferredName, row.Name);
        }
    }
}
