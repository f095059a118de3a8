using System.Collections.Generic;
using System.Linq;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// What a summary holds, copied for remote readers.
    /// </summary>
    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class SummaryDetails : ISummaryDetails
    {
        public string UniqueID { get; set; }
        public string Name { get; set; }
        public bool IsAllTargets { get; set; }
        public IEnumerable<ISummaryHost> Hosts { get; set; }

        public static SummaryDetails FromSummary(ISummary summary)
        {
            return new SummaryDetails { UniqueID = summary.UniqueID, Name = summary.Name, IsAllTargets = summary.IsAllTargets, Hosts = summary.Hosts.ToList() };
        }
    }
}
