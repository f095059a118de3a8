using System.Collections.Generic;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// Latencies of one trace keyed by hop number, in hop order; a hop of the route without a
    /// sample holds NetworkSet.userData (no data).
    /// </summary>
    public class OptionsToken
    {
        private readonly SortedList<ushort, float> latencies = new SortedList<ushort, float>();

        public static OptionsToken ReduceMethod(RouteHosts hosts)
        {
            var token = new OptionsToken();
            token.LoadPackage(hosts);
            return token;
        }

        public float this[ushort hop]
        {
            get
            {
                float latency;
                return latencies.TryGetValue(hop, out latency) ? latency : NetworkSet.userData;
            }
            set { latencies[hop] = value; }
        }

        public int Count => latencies.Count;

        public int Capacity { get => latencies.Capacity; set => latencies.Capacity = value; }

        public IList<float> Values => latencies.Values;

        public IList<ushort> Keys => latencies.Keys;

        public bool ContainsKey(ushort hop) => latencies.ContainsKey(hop);

        public bool TryGetValue(ushort hop, out float latency) => latencies.TryGetValue(hop, out latency);

        public void UncheckGroup(ushort hop, float latency)
        {
            latencies[hop] = latency;
        }

        public void AddPoint(ushort hop, float latency)
        {
            latencies.Add(hop, latency);
        }

        /// <summary>
        /// Keeps one entry per hop of the route: drops hops the route lost and adds the new ones
        /// as no data.
        /// </summary>
        public void LoadPackage(RouteHosts hosts)
        {
            for (int i = latencies.Count - 1; i >= 0; i--)
                if (!hosts.HasHostAtHop(latencies.Keys[i]))
                    latencies.RemoveAt(i);
            foreach (var p in hosts)
                if (!latencies.ContainsKey(p.Key))
                    latencies.Add(p.Key, NetworkSet.userData);
        }
    }
}
