using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Seldevel.Alerts;
using Seldevel.Alerts.Actions;
using Seldevel.Alerts.Conditions;
using Seldevel.Controller;
using Xunit;

namespace IxdaRex.Tests
{
    public class AlertConditionTests
    {
        static readonly AssistantDictionary Near = new AssistantDictionary(1, "near", IPAddress.Parse("198.51.100.1"), null);
        static readonly AssistantDictionary Far = new AssistantDictionary(2, "far", IPAddress.Parse("203.0.113.9"), null);
        static readonly AssistantDictionary Other = new AssistantDictionary(3, "other", IPAddress.Parse("198.51.100.77"), null);

        static ConditionAttribute Collector() => new ConditionAttribute(null, null, null, CollectorMode.Local, "s1", 0);

        // A finished trace of the route with the far host's latency; returns its time.
        static DateTime Trace(ConditionAttribute collector, DateTime time, float farLatency, params AssistantDictionary[] hops)
        {
            var route = collector.Entities.Routes.LoadBitmap(new PartitionEventArgs(hops.Length == 0 ? new[] { Near, Far } : hops), out _);
            var sample = new MenuList(false, time, TimeSpan.FromSeconds(10), route);
            if (route.Hosts.TryGetHopNumber(Far, out var hop))
                sample.HostLatencies.UncheckGroup(hop, farLatency);
            collector.Entities.SampleSets.DeleteDevice(sample);
            return time;
        }

        static ConditionState Feed(AlertCondition condition, DateTime time)
        {
            condition.NewSample(0, time);
            return condition.CurrentConditionState;
        }

        [Fact]
        public void LatencySampleCountFailsWhenEnoughOfTheLastSamplesAreOver()
        {
            var collector = Collector();
            var condition = new LatencySampleCountCondition { Collector = collector, Host = Far, SamplesToExamine = 5, SamplesOver = 3, OverMS = 100 };
            var t = DateTime.UtcNow.AddMinutes(-1);
            foreach (var ms in new[] { 200f, 200f, 50f, 50f, 150f, 150f })
                t = Trace(collector, t.AddSeconds(1), ms);
            Assert.Equal(ConditionState.Pass, Feed(condition, Trace(collector, t.AddSeconds(1), 50)));
            Assert.Equal(ConditionState.Fail, Feed(condition, Trace(collector, t.AddSeconds(2), 150)));
            // a lost reply counts as over; a sample whose route lacks the host does not count at all
            Trace(collector, t.AddSeconds(3), 0, Near, Other);
            Assert.Equal(ConditionState.Fail, Feed(condition, Trace(collector, t.AddSeconds(4), NetworkSet.bal)));
        }

        [Fact]
        public void LatencyOverTimeFailsWhenTheTimeOverReachesItsShareOfTheWindow()
        {
            var collector = Collector();
            var condition = new LatencyOverTimeCondition { Collector = collector, Host = Far, SecondsToExamine = 100, OverMS = 100, PercentOver = 25 };
            var t = DateTime.UtcNow.AddSeconds(-60);
            foreach (var ms in new[] { 50f, 150f, 150f, 50f })
                t = Trace(collector, t.AddSeconds(10), ms);
            Assert.Equal(ConditionState.Pass, Feed(condition, t));   // 20 s of 100 s over
            Assert.Equal(ConditionState.Fail, Feed(condition, Trace(collector, t.AddSeconds(10), 150)));  // 30 s
        }

        [Fact]
        public void RouteConditionsWatchTheHostsOfEachRoute()
        {
            var collector = Collector();
            var changed = new RouteChangedCondition { Collector = collector, Host = Far };
            var masked = new RouteChangedCondition { Collector = collector, Host = Far, RouteMask = "198.51.100.*" };
            var hasIP = new RouteHasIPCondition { Collector = collector, Host = Far, UserEnteredIP = "198.51.100.77" };
            var t0 = Trace(collector, DateTime.UtcNow.AddSeconds(-2), 10, Near, Far);
            Assert.Equal(new[] { ConditionState.Pass, ConditionState.Pass, ConditionState.Pass }, new[] { Feed(changed, t0), Feed(masked, t0), Feed(hasIP, t0) });
            var t1 = Trace(collector, t0.AddSeconds(1), 10, Other, Far);   // a new first hop
            Assert.Equal(new[] { ConditionState.Fail, ConditionState.Pass, ConditionState.Fail }, new[] { Feed(changed, t1), Feed(masked, t1), Feed(hasIP, t1) });
        }

        // With the address cleared, the mask alone decides: a route through a matching host fails.
        [Fact]
        public void RouteHasIPWithOnlyAMaskFailsOnAMatchingHost()
        {
            var collector = Collector();
            var hasIP = new RouteHasIPCondition { Collector = collector, Host = Far, UserEnteredIP = "", AlertIPMask = "198.51.100.70-79" };
            var t0 = Trace(collector, DateTime.UtcNow.AddSeconds(-2), 10, Near, Far);
            Assert.Equal(ConditionState.Pass, Feed(hasIP, t0));
            Assert.Equal(ConditionState.Fail, Feed(hasIP, Trace(collector, t0.AddSeconds(1), 10, Other, Far)));
        }

        // Each trigger against the sequence pass, fail, fail, pass, pass: which samples fire it, and as what.
        [Fact]
        public void EachTriggerFiresOnItsStates()
        {
            var collector = Collector();
            var triggers = new[] { ConditionStateTrigger.EachTimeAlertConditionsFail, ConditionStateTrigger.WhenAlertConditionsStart,
                ConditionStateTrigger.WhenAlertConditionsEnd, ConditionStateTrigger.EachTimeAlertConditionsPass };
            var alert = new Alert
            {
                Name = "far slow",
                Condition = new LatencySampleCountCondition { Collector = collector, Host = Far, SamplesToExamine = 1, SamplesOver = 1, OverMS = 100 },
                Actions = triggers.Select(t => (AlertAction)new PlaySound { Name = t.Name, StateTrigger = t }).ToList()
            };
            var fired = new List<string>();
            alert.AlertActionFired += (a, action, c, state, changed, e) => fired.Add(action.Name + ":" + Alert.ToTriggeredState(state, changed));
            alert.Start();
            var t = DateTime.UtcNow.AddMinutes(-1);
            foreach (var ms in new[] { 50f, 150f, 150f, 50f, 50f })
            {
                t = Trace(collector, t.AddSeconds(1), ms);
                alert.NewSample(ms, t, null);
            }
            Assert.Equal(new[] {
                "EachTimeAlertConditionsPass:PassUnchanged",
                "EachTimeAlertConditionsFail:FailChanged", "WhenAlertConditionsStart:FailChanged",
                "EachTimeAlertConditionsFail:FailUnchanged",
                "WhenAlertConditionsEnd:PassChanged", "EachTimeAlertConditionsPass:PassChanged",
                "EachTimeAlertConditionsPass:PassUnchanged" }, fired);
        }
    }
}
