/*
 * Models a route as a target host plus an OrderedHosts collection keyed by ushort hop position.
 * Routes stores routes in a sorted dictionary and hands out sequential ids. Scans over
 * OrderedHosts take OrderedHostSyncRoot and set Looping to true for the length of the loop.
 * Routes.FindOrAdd reuses an existing route when IsSameRoute matches. FindMatchingRoute searches
 * newest-first and skips positions whose role is excluded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxdaRex;

namespace Seldevel.Model
{
    [Serializable]
    public class Route
    {
        #region Constructors

        public Route(DialogSet pDialogSet)
        {
            // The id stays -1 until Routes.AddRoute or FindOrAdd assigns one.
            RouteId = -1;
            Target = pDialogSet;
            OrderedHosts = new RouteHosts(pDialogSet);
        }

        #endregion

        #region Fields

        private bool isComplete;
        private int hashCode;

        #endregion

        #region Properties

        public int DbId { get; set; }

        public int RouteId { get; set; }

        public DialogSet Target { get; set; }

        public RouteHosts OrderedHosts { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the entry at the last index of Values, or null when the route is empty.
        /// </summary>
        public DialogSet LastHost
        {
            get
            {
                if (HostCount == 0) {
                    return null;
                }

                return OrderedHosts.Values[HostCount - 1];
            }
        }

        /// <summary>
        /// Returns 0 for an empty route, the same value GetHostPosition returns for an absent host.
        /// </summary>
        public ushort LastHop
        {
            get
            {
                if (HostCount == 0) {
                    return 0;
                }

                return OrderedHosts.Keys[HostCount - 1];
            }
        }

        public int HostCount
        {
            get { return OrderedHosts.Count; }
        }

        public bool IsComplete
        {
            get { return isComplete; }
            set { isComplete = value; }
        }

        /// <summary>
        /// Returns false when FreeContext finds no host at pPos. It also returns false when the
        /// ContextSite check succeeds on the host's HostName against a string looked up by code.
        /// </summary>
        public bool IsHostValid(ushort pPos)
        {
            DialogSet pDialogSet = OrderedHosts.FreeContext(pPos);
            if (pDialogSet == null) {
                return false;
            }

            if (ContextSite.AttachAspect(pDialogSet.HostName, LineSerializer.AttachAspect(5257))) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The copy shares Target and the same DialogSet instances. RouteId goes back to -1, and
        /// DbId and IsComplete are not carried over. Each position and host pair is passed to
        /// AttachAspect in index order.
        /// </summary>
        public static Route Copy(Route pCollRoute)
        {
            var route = new Route(pCollRoute.Target);
            for (int i = 0; i < pCollRoute.OrderedHosts.Count; ++i) {
                route.OrderedHosts.AttachAspect(pCollRoute.OrderedHosts.Keys[i], pCollRoute.OrderedHosts.Values[i]);
            }

            return route;
        }
        /// <summary>
        /// Linear scan under the sync lock. The first host with a matching HostID wins, and pPos is
        /// left at 0 when none matches.
        /// </summary>
        public bool TryGetHostPosition(int pHostId, out ushort pPos)
        {
            bool found = false;
            lock (OrderedHosts.OrderedHostSyncRoot) {
                OrderedHosts.Looping = true;
                pPos = 0;
                for (int i = 0; i < OrderedHosts.Keys.Count; ++i) {
                    ushort pKey = OrderedHosts.Keys[i];
                    if (OrderedHosts[pKey].HostID != pHostId) {
                        continue;
                    }

                    pPos = pKey;
                    found = true;
                    break;
                }

                OrderedHosts.Looping = false;
                return found;
            }
        }

        public ushort GetHostPosition(DialogSet pDialogSet)
        {
            ushort pos;
            if (TryGetHostPosition(pDialogSet.HostID, out pos)) {
                return pos;
            }

            return 0;
        }

        /// <summary>
        /// Cheap checks come first: target HostID and host count, then the OrderedHosts hash codes.
        /// Any difference there rejects the match without comparing hosts. Only after that are host
        /// IDs compared index by index.
        /// </summary>
        public bool IsSameRoute(Route pRoute)
        {
            if (this.Target.HostID != pRoute.Target.HostID || HostCount != pRoute.HostCount) {
                return false;
            }

            if (this.OrderedHosts.GetHashCode() != pRoute.OrderedHosts.GetHashCode()) {
                return false;
            }

            for (int i = 0; i < this.HostCount; ++i) {
                if (this.OrderedHosts.Values[i].HostID != pRoute.OrderedHosts.Values[i].HostID) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Hashing follows OrderedHosts, the same value IsSameRoute uses as a quick reject.
        /// </summary>
        public override int GetHashCode()
        {
            return OrderedHosts.GetHashCode();
        }

        /// <summary>
        /// Returns the host that was at pPos before the replacement.
        /// </summary>
        public DialogSet ReplaceHost(ushort pPos, DialogSet pDialogSet)
        {
            DialogSet pCollDialogSet = OrderedHosts[pPos];
            OrderedHosts[pPos] = pDialogSet;
            return pCollDialogSet;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // Both the format string and the output come from LineSerializer.AttachAspect; the
            // string holds RouteId and Target.
            sb.AppendFormat(LineSerializer.AttachAspect(56129), RouteId, Target.ToString());
            return sb.ToString();
        }

        public int[] GetHostIds()
        {
            lock (OrderedHosts.OrderedHostSyncRoot) {
                OrderedHosts.Looping = true;
                // The array is sized from the last key, or 0 when empty. Each ID is written at Key
                // - 1, so positions are treated as 1-based. With keys 1, 2 and 4, the IDs land at
                // indexes 0, 1 and 3.
                var pList = MemoryResolver.AttachAspect(OrderedHosts.Count <= 0 ? 0 : OrderedHosts.Last().Key);
                foreach (var orderedHost in OrderedHosts) {
                    pList[orderedHost.Key - 1] = orderedHost.Value.HostID;
                }

                OrderedHosts.Looping = false;
                return pList;
            }
        }

        #endregion
    }

    /// <summary>
    /// Keys are RouteIds.
    /// </summary>
    [Serializable]
    public class Routes : SortedDictionary<int, Route>
    {
        #region Constructors

        public Routes()
        {
        }

        #endregion

        #region Methods

        public void AddRoute(Route pRoute)
        {
            lock (this) {
                // Ids come from Count, so they run 0, 1, 2 while routes are only added. After a
                // removal, Count can equal an existing key, and SortedDictionary.Add then throws.
                int dbKey = this.Count;
                pRoute.RouteId = dbKey;
                this.Add(dbKey, pRoute);
            }
        }

        public void AddRoutes(IEnumerable<Route> pRoutes)
        {
            foreach (Route route in pRoutes) {
                AddRoute(route);
            }
        }

        public Route FindOrAdd(Route pRoute)
        {
            bool found;
            return FindOrAdd(pRoute, out found);
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an unknown id.
        /// </summary>
        public Route GetRoute(int pRouteId)
        {
            return this[pRouteId];
        }

        /// <summary>
        /// RouteId and IsComplete are set on pRoute even when an existing route is returned. The
        /// first equal route in key order wins. The search runs under the lock AddRoute takes.
        /// </summary>
        public Route FindOrAdd(Route pRoute, out bool pFound)
        {
            // AddRoute locks the same object again inside this block; Monitor locks are reentrant,
            // so this does not deadlock.
            lock (this) {
            pRoute.RouteId = this.Count;
            pRoute.IsComplete = true;
            Route pRoute1 =
                this.Values.Where(pCollRoute => pCollRoute.IsSameRoute(pRoute)).FirstOrDefault
                    ();
            if (pRoute1 != null) {
                pFound = true;
                return pRoute1;
            }

            // AddRoute assigns the same Count value that was set above. With three stored routes,
            // the new route gets id 3 and key 3.
            AddRoute(pRoute);
            pFound = false;
            return pRoute;
            }
        }

        /// <summary>
        /// Returns the newest stored route whose hosts match pRoute at every position not excluded
        /// by its role, or null when none does.
        /// </summary>
        public Route FindMatchingRoute(Route pRoute, OutlineAttribute pRoles, ushort pObserverPosition,
            System.Net.IPAddress pSubjectId, bool pFullSearch)
        {
            // Reverse makes routes with higher keys, which were added later, win.
            foreach (Route existingRoute in this.Values.Reverse()) {
                bool pairsMatch = true;
                DialogSet pDialogSet;
                foreach (var host in pRoute.OrderedHosts) {
                    if (ActivityResolver.FreeContext(pRoles[host.Key])) {
                        continue;
                    }

                    // A position matches only when the existing route holds a host there that
                    // compares equal with == to pRoute's host.
                    if (existingRoute.OrderedHosts.TryGetValue(host.Key, out pDialogSet) && pDialogSet == host.Value) {
                        continue;
                    }

                    pairsMatch = false;
                    break;
                }

                if (!pairsMatch) {
                    continue;
                }

                // && binds tighter than ||. With pFullSearch set, any route whose pairs match is
                // returned. Otherwise the route's host at pObserverPosition must exist and pass
                // the StoreCollection IP check against pSubjectId.
                if (pFullSearch || existingRoute.OrderedHosts.TryGetValue(pObserverPosition, out pDialogSet) &&
                    StoreCollection.FreeContext(pDialogSet.IPAddress, pSubjectId)) {
                    return existingRoute;
                }
            }

            return null;
        }

        #endregion
    }
}
