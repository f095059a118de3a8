/*
 * Callback with an interhop delay, a start-trace flag and a forced-pause threshold time.
 */
using System;

namespace IxdaRex
{
    public delegate void ProjectService(TimeSpan interhopDelay, bool isStartTrace, DateTime forcePausedTreshold);
}
