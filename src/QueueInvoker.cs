/*
 * Settable per-host sample statistics: latency figures and jitter as floats, sent and lost counts
 * as ints, two flags and a database host id.
 */
using System;

namespace IxdaRex
{
    public interface QueueInvoker
    {
        float LatencyAverage { get; set; }

        float LatencyMinimum { get; set; }

        float LatencyMaximum { get; set; }

        int SentCount { get; set; }

        int LostCount { get; set; }

        bool HasStartStop { get; set; }

        bool HasNonParticipating { get; set; }

        float Jitter { get; set; }

        int HostDbID { get; set; }

        /// <summary>
        /// This is the only member without a setter, so each implementation fixes its own
        /// timestamp.
        /// </summary>
        DateTime Timestamp { get; }
    }
}
