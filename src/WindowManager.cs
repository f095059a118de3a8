using System;
using System.Collections.Generic;

namespace IxdaRex
{
    /// <summary>
    /// Aggregated samples of one stored session, per host and time window, as a cache over the
    /// session database (implemented by BuilderLayout).
    /// </summary>
    public interface WindowManager
    {
        int ReduceMethod { get; }

        void UpdateMemory();

        List<QueueInvoker> UncheckGroup(int hostDbID, DateTime start, DateTime end);
    }
}
