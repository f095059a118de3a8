/*
 * Contract for one measurement record: average, minimum and maximum latency, jitter, sent and lost
 * counts, two flags, a host id and a read-only timestamp.
 */
using System;

namespace IxdaRex;

public interface BitmapHelper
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
  DateTime Timestamp { get; }
}
