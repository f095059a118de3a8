using System;
using System.Net;
using Seldevel.Controller;

namespace Seldevel.Persistence
{
    /// <summary>
    /// What a stored session looks like in a list: its ids, target, time span, mode and state.
    /// </summary>
    public interface ISessionSnapshot
    {
        long DbID { get; set; }
        string SessionID { get; set; }
        DateTime StartTime { get; set; }
        DateTime EndTime { get; set; }
        IPAddress TargetIP { get; set; }
        SessionPersistenceMode PersistenceMode { get; set; }
        DynamicDnsMode DynamicDnsMode { get; set; }
        string SentinelID { get; set; }
        string MagnetoID { get; set; }
        long HubSessionID { get; set; }
        long HubSentinelID { get; set; }
        CollectorMode CollectorMode { get; set; }
        int AdHocLoadCycles { get; set; }
        long SampleCount { get; set; }
        bool HasSamples { get; set; }
        string TargetDescription { get; set; }
        string OriginalTarget { get; set; }
        string Alias { get; }
        string DisplayName { get; }
        SessionState State { get; set; }
        string DisplayDate { get; }
    }
}
