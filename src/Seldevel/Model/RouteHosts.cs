using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IxdaRex;

namespace Seldevel.Model
{
    /// <summary>
    /// The hosts of a route keyed by hop number (hop 1 is the first router), in hop order.
    /// </summary>
    public class RouteHosts : IEnumerable<KeyValuePair<ushort, AssistantDictionary>>
    {
        private readonly SortedDictionary<ushort, AssistantDictionary> hops = new SortedDictionary<ushort, AssistantDictionary>();

        public RouteHosts()
        {
        }

        public RouteHosts(int capacity)
        {
        }

        /// <summary>
        /// Element i is the host at hop i + 1; null elements leave the hop empty.
        /// </summary>
        public RouteHosts(AssistantDictionary[] initialHosts)
        {
            for (int i = 0; i < initialHosts.Length; i++)
                if (initialHosts[i] != null)
                    hops[(ushort)(i + 1)] = initialHosts[i];
        }

        /// <summary>
        /// The host at the hop, or null when the hop has none.
        /// </summary>
        public AssistantDictionary this[ushort hop]
        {
            get
            {
                AssistantDictionary host;
                hops.TryGetValue(hop, out host);
                return host;
            }
            set { hops[hop] = value; }
        }

        public int Count => hops.Count;

        public IEnumerable<AssistantDictionary> Values => hops.Values;

        public ushort LastHopNumber => hops.Count == 0 ? (ushort)0 : hops.Keys.Last();

        public AssistantDictionary LastHost => hops.Count == 0 ? null : hops.Values.Last();

        /// <summary>
        /// The number of hops whose host answered.
        /// </summary>
        public int ResponsiveHosts => hops.Values.Count(h => h != null && !h.IsEmpty());

        public void Set(ushort hop, AssistantDictionary host)
        {
            hops[hop] = host;
        }

        public bool Remove(ushort hop) => hops.Remove(hop);

        public bool HasHostAtHop(ushort hop) => hops.ContainsKey(hop);

        public bool TryGetHost(ushort hop, out AssistantDictionary host) => hops.TryGetValue(hop, out host);

        public bool TryGetHopNumber(AssistantDictionary host, out ushort hop)
        {
            foreach (var p in hops)
                if (ReferenceEquals(p.Value, host))
                {
                    hop = p.Key;
                    return true;
                }
            hop = 0;
            return false;
        }

        public bool TryGetHopNumber(int hostID, out ushort hop)
        {
            foreach (var p in hops)
                if (p.Value != null && p.Value.HostID == hostID)
                {
                    hop = p.Key;
                    return true;
                }
            hop = 0;
            return false;
        }

        public RouteHosts Copy()
        {
            var copy = new RouteHosts();
            foreach (var p in hops)
                copy.hops[p.Key] = p.Value;
            return copy;
        }

        /// <summary>
        /// The host ids of hops 1 to LastHopNumber; a hop without a host gives 0, the empty host's id.
        /// </summary>
        public int[] GetHostIDs()
        {
            var ids = new int[LastHopNumber];
            foreach (var p in hops)
                if (p.Key > 0 && p.Value != null)
                    ids[p.Key - 1] = p.Value.HostID;
            return ids;
        }

        /// <summary>
        /// True when both routes hold the same hosts at the same hops.
        /// </summary>
        public bool HasSameHosts(RouteHosts other)
        {
            if (other == null || other.hops.Count != hops.Count)
                return false;
            foreach (var p in hops)
            {
                AssistantDictionary host;
                if (!other.hops.TryGetValue(p.Key, out host) || !SameHost(p.Value, host))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True when the routes agree at every hop where both have a host that answered.
        /// </summary>
        public bool Matches(RouteHosts other)
        {
            foreach (var p in other.hops)
            {
                AssistantDictionary host;
                if (p.Value == null || p.Value.IsEmpty() || !hops.TryGetValue(p.Key, out host) || host == null || host.IsEmpty())
                    continue;
                if (!host.UpdateMemory(p.Value.IPAddress))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the host from every hop but the given one.
        /// </summary>
        public void RemoveHostsNotAtHop(AssistantDictionary host, ushort hop)
        {
            foreach (var key in hops.Where(p => p.Key != hop && ReferenceEquals(p.Value, host)).Select(p => p.Key).ToList())
                hops.Remove(key);
        }

        /// <summary>
        /// Removes every hop beyond the given one.
        /// </summary>
        public void ShortenToHop(ushort hop)
        {
            foreach (var key in hops.Keys.Where(k => k > hop).ToList())
                hops.Remove(key);
        }

        /// <summary>
        /// Keeps each answering host at its first hop only, so a host never stands before itself.
        /// </summary>
        public void FixDuplicateOrdering()
        {
            var seen = new HashSet<AssistantDictionary>();
            foreach (var key in hops.Keys.ToList())
            {
                var host = hops[key];
                if (host == null || host.IsEmpty())
                    continue;
                if (!seen.Add(host))
                    hops.Remove(key);
            }
        }

        public override int GetHashCode()
        {
            int hash = 17;
            foreach (var p in hops)
                hash = hash * 31 + p.Key * 397 + (p.Value == null ? 0 : p.Value.HostID);
            return hash;
        }

        public IEnumerator<KeyValuePair<ushort, AssistantDictionary>> GetEnumerator() => hops.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static bool SameHost(AssistantDictionary a, AssistantDictionary b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a == null || b == null) return false;
            return a.HostID == b.HostID;
        }
    }
}
