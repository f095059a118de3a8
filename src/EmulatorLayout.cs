using System;
using System.Net;
using Seldevel.Controller;

namespace IxdaRex
{
    /// <summary>
    /// Creates a collector for a session the hub asks for (QueueEventArgs.TestTextFile).
    /// </summary>
    public delegate ConditionAttribute EmulatorLayout(string targetDescription, IPAddress targetIP, string targetHostname, string configID, TimeSpan traceInterval, string sessionID, long hubSessionID, CollectorMode collectorMode, string magnetoID, string sentinelID, long hubSentinelID, bool autoStart);
}
