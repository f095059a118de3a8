using Remoting;
using Seldevel.Model;

namespace IxdaRex
{
    [ConstructClass(ConstructType.Client)]
    public class DomainTable : BasicHost, IHost
    {
        public DomainTable() { }

        /// <summary>
        /// Copies only AliasName, HostID, IPAddress and HostName. Any other data on the source host
        /// is not carried over.
        /// </summary>
        public static implicit operator DomainTable(AssistantDictionary host)
        {
            return new DomainTable
            {
                AliasName = host.AliasName,
                HostID = host.HostID,
                IPAddress = host.IPAddress,
                HostName = host.HostName
            };
        }

        public static implicit operator AssistantDictionary(DomainTable license)
        {
            return null;
        }
    }
}
