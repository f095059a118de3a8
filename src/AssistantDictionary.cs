using System;
using System.Net;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// A host on a route (router or target). The empty host (IPAddress.None) stands for a hop that
    /// did not answer.
    /// </summary>
    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class AssistantDictionary : IHost
    {
        /// <summary>
        /// A host as it arrives over the remoting link, its values set after.
        /// </summary>
        public AssistantDictionary()
        {
        }

        public AssistantDictionary(string hostName, IPAddress ipAddress, string aliasName)
        {
            HostName = hostName ?? string.Empty;
            AliasName = aliasName ?? string.Empty;
            IPAddress = ipAddress;
        }

        public AssistantDictionary(string hostName, string ipAddress, string aliasName)
            : this(hostName, System.Net.IPAddress.Parse(ipAddress), aliasName)
        {
        }

        public AssistantDictionary(int hostID, string hostName, IPAddress ipAddress, string aliasName)
            : this(hostName, ipAddress, aliasName)
        {
            HostID = hostID;
        }

        /// <summary>
        /// Raised when the host name or alias changes.
        /// </summary>
        public event PackageStack UncheckGroup;

        public int HostID { get; set; }

        public int DbID { get; set; }

        public long UpdateNumber { get; set; }

        public IPAddress IPAddress { get; set; }

        public string HostName { get; set; }

        public string AliasName { get; set; }

        public string PreferredName => !string.IsNullOrEmpty(AliasName) ? AliasName : !string.IsNullOrEmpty(HostName) ? HostName : IsEmpty() ? string.Empty : IPAddress.ToString();

        public string FullDisplayName => IsEmpty() || PreferredName == IPAddress.ToString() ? PreferredName : string.Format("{0} ({1})", PreferredName, IPAddress);

        /// <summary>
        /// A host is valid when it has an address and a non-negative id.
        /// </summary>
        public bool ReduceMethod => IPAddress != null && HostID >= 0;

        public bool IsEmpty() => IPAddress == null || IPAddress.Equals(IPAddress.None);

        /// <summary>
        /// Tells whether this host answers from the given address.
        /// </summary>
        public bool UpdateMemory(IPAddress address) => address != null && IPAddress != null && IPAddress.Equals(address);

        public string ToText() => string.Format("{0}\t{1}\t{2}\t{3}", HostID, IPAddress, HostName, AliasName);

        public override string ToString() => ToText();
    }
}
