using System.Collections.Generic;

namespace IxdaRex
{
    /// <summary>
    /// The trace graph's rows changed: the row count, the changed rows by index, the route's
    /// maximum latency and whether no row has samples.
    /// </summary>
    public delegate void PaneList(int rowCount, Dictionary<int, ProjectSet> updatedRows, float maxRouteLatency, bool zeroSamplesInSet);
}
