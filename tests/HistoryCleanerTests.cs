using System;
using System.Linq;
using System.Net;
using System.Threading;
using IxdaRex.Core.Infrastructure;
using Seldevel.Controller;
using Seldevel.Licensing;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The PingServer's history cleaner on a running collector: what it drops from memory.
    /// </summary>
    public class HistoryCleanerTests
    {
        static readonly AssistantDictionary Near = new AssistantDictionary(1, "near", IPAddress.Parse("198.51.100.1"), null);
        static readonly AssistantDictionary Far = new AssistantDictionary(2, "far", IPAddress.Parse("203.0.113.9"), null);

        // A running collector (its one live trace goes to 127.0.0.1, an hour apart) and a cleaner
        // whose own pass never comes within the test.
        static void Run(LicenseStatusMode mode, Action<ConditionAttribute, HistoryCleaner> test)
        {
            var collector = new ConditionAttribute(null, new DiskDictionary(() => { }, null), null, CollectorMode.Local, "s1", 0);
            collector.SetTraceInterval(TimeSpan.FromHours(1));
            collector.ReduceDialog("loopback", IPAddress.Loopback, null);
            Assert.Equal(CollectorStatus.Running, collector.Start());
            using (var stop = new CancellationTokenSource())
            using (var wake = new AutoResetEvent(false))
            {
                var errors = new System.Collections.Generic.List<Exception>();
                var cleaner = new HistoryCleaner(stop, wake, errors.Add, () => mode, () => new[] { collector });
                try
                {
                    test(collector, cleaner);
                    Assert.Empty(errors);
                }
                finally
                {
                    stop.Cancel();
                    wake.Set();
                    collector.Close(true);
                }
            }
        }

        // Stored (or unstored) complete sample sets, a second apart from the given time on, on
        // the given route.
        static MenuList[] Add(ConditionAttribute collector, DateTime from, int count, PartitionEventArgs route, bool stored = true)
        {
            var added = new MenuList[count];
            lock (collector.Entities)
                for (int i = 0; i < count; i++)
                {
                    added[i] = new MenuList(false, from.AddSeconds(i), TimeSpan.FromSeconds(1), route) { IsComplete = true, DbID = stored ? 1000 + i : 0 };
                    collector.Entities.SampleSets.DeleteDevice(added[i]);
                }
            return added;
        }

        static PartitionEventArgs Route(ConditionAttribute collector, long dbID, params AssistantDictionary[] hops)
        {
            var route = collector.Entities.Routes.LoadBitmap(new PartitionEventArgs(hops), out _);
            route.DbID = dbID;
            return route;
        }

        [Fact]
        public void FreeModeKeepsTheLastThousandSampleSetsFromATraceStart()
        {
            Run(LicenseStatusMode.Free, (collector, cleaner) =>
            {
                var route = Route(collector, 7, Near, Far);
                var old = Add(collector, DateTime.UtcNow.AddDays(-1), 1200, route);

                cleaner.CleanupProject(collector);

                var kept = collector.Entities.SampleSets.QuoteLine;
                Assert.Equal(1000, kept.Count);
                Assert.DoesNotContain(old[0], kept);
                Assert.True(kept[0].IsStartTrace);
                Assert.Contains(route, collector.Entities.Routes.UpdateMemory);
            });
        }

        [Fact]
        public void OlderThanTenMinutesGoesFromTheLastStoredSampleSetOnWithRoutesNoLongerUsed()
        {
            Run(LicenseStatusMode.Standard, (collector, cleaner) =>
            {
                var gone = Route(collector, 5, Far, Near);
                var unstoredRoute = Route(collector, 0, Near);
                var route = Route(collector, 7, Near, Far);
                var old = Add(collector, DateTime.UtcNow.AddHours(-2), 50, gone);
                var unstored = Add(collector, DateTime.UtcNow.AddHours(-1), 3, unstoredRoute, stored: false);
                var stored = Add(collector, DateTime.UtcNow.AddMinutes(-30), 10, route);
                var recent = Add(collector, DateTime.UtcNow.AddMinutes(-1), 10, route);

                cleaner.CleanupProject(collector);

                // The last stored set before the cut-off stays, and all after it.
                var kept = collector.Entities.SampleSets.QuoteLine;
                Assert.Equal(stored.Last(), kept[0]);
                Assert.True(recent.All(kept.Contains));
                Assert.DoesNotContain(old[0], kept);
                Assert.DoesNotContain(unstored[0], kept);
                // A stored route that no sample set holds goes; an unstored one stays.
                Assert.DoesNotContain(gone, collector.Entities.Routes.UpdateMemory);
                Assert.Contains(unstoredRoute, collector.Entities.Routes.UpdateMemory);
                Assert.Contains(route, collector.Entities.Routes.UpdateMemory);
            });
        }
    }
}
