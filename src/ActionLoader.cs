/*
 * Sorts ClientLayout objects by comparing the DomainLayout.ClearTextFile result built from each
 * one's collector and host IDs.
 */
using System.Collections.Generic;

namespace IxdaRex
{
    public class ActionLoader : IComparer<ClientLayout>
    {
        public int Compare(ClientLayout x, ClientLayout y)
        {
            // A null x or y, or a null Collector or Host, throws here.
            var s1 = DomainLayout.ClearTextFile(x.Collector.CollectorID, x.Host.HostID);
            var s2 = DomainLayout.ClearTextFile(y.Collector.CollectorID, y.Host.HostID);
            return s1.CompareTo(s2);
        }
    }
}
