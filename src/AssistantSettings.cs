using System.Collections.Generic;
using System.Linq;

namespace IxdaRex
{
    /// <summary>
    /// The routes of a session; each distinct route is stored once and gets the next route id.
    /// </summary>
    public class AssistantSettings
    {
        private readonly List<PartitionEventArgs> routes = new List<PartitionEventArgs>();
        private long lastRouteID;

        public List<PartitionEventArgs> UpdateMemory => routes;

        /// <summary>
        /// The last route id handed out.
        /// </summary>
        public long UncheckGroup => lastRouteID;

        /// <summary>
        /// Sets the id that the next new route counts on from.
        /// </summary>
        public void LoadPackage(long lastID)
        {
            lastRouteID = lastID;
        }

        /// <summary>
        /// Returns the stored route with the same hosts, or stores this one as a new complete route.
        /// </summary>
        public PartitionEventArgs LoadBitmap(PartitionEventArgs route, out bool existed)
        {
            var found = routes.FirstOrDefault(r => r.Hosts.HasSameHosts(route.Hosts));
            existed = found != null;
            if (existed)
                return found;
            route.IsComplete = true;
            IncreaseActivity(route);
            return route;
        }

        /// <summary>
        /// Stores a route that has no id yet and gives it the next one.
        /// </summary>
        public void IncreaseActivity(PartitionEventArgs route)
        {
            route.RouteID = ++lastRouteID;
            routes.Add(route);
        }

        /// <summary>
        /// Stores a route that already has its id.
        /// </summary>
        public PartitionEventArgs UnregisterView(PartitionEventArgs route)
        {
            if (route.RouteID > lastRouteID)
                lastRouteID = route.RouteID;
            routes.Add(route);
            return route;
        }

        public PartitionEventArgs HidePage(long dbID) => routes.FirstOrDefault(r => r.DbID == dbID);

        /// <summary>
        /// The route with this route ID, or null.
        /// </summary>
        public PartitionEventArgs TestDirectory(long routeID) => routes.FirstOrDefault(r => r.RouteID == routeID);

        public void ClearTemplate()
        {
            routes.Clear();
        }
    }
}
