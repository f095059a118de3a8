using Remoting;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// The statistics of the hosts of a route over a time range, as a collector answers
    /// GetTraceStats; RouteHosts holds the route's host ids by hop.
    /// </summary>
    [ConstructClass(ConstructType.All)]
    public class RouteHostStats : IRouteHostStats
    {
        public IRouteHostStat[] Stats { get; set; }

        public int[] RouteHosts { get; set; }

        /// <summary>
        /// Gives each host's values their definitions (the values arrive without them).
        /// </summary>
        public void SetStatDefs(ActivityDictionary statDefs)
        {
            if (Stats == null)
                return;
            foreach (var stat in Stats)
                stat.StatDefs = statDefs;
        }
    }
}
