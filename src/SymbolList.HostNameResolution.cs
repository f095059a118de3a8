/*
 * Carries the host fields needed for hostname resolution, copied from an IHost, under the
 * IHostNameResolutionArgs interface.
 */
using Newtonsoft.Json;
using IxdaRex.Remoting;
using System.Linq;
using Seldevel.Model;

namespace IxdaRex
{
#pragma warning disable 1591

    [ConstructClass(ConstructType.All)]
    public class SymbolList : IHostNameResolutionArgs
    {
        /// <summary>
        /// Copies the id, alias and name from host. CollectorID is not set here and stays null
        /// until it is assigned.
        /// </summary>
        public SymbolList(IHost host)
        {
            this.HostID = host.HostID;
            this.AliasName = host.AliasName;
            this.HostName = host.HostName;
        }

        /// <summary>
        /// Leaves every field at its default: null strings and a HostID of zero.
        /// </summary>
        public SymbolList()
        {
            ;
        }

        #region IHostNameResolutionArgs Members

        private string collectorId;
        private int hostId;
        private string aliasName;
        private string hostName;

        public string CollectorID { get => collectorId; set => collectorId = value; }
        public int HostID { get => hostId; set => hostId = value; }
        public string AliasName { get => aliasName; set => aliasName = value; }
        public string HostName { get => hostName; set => hostName = value; }
        #endregion
    }
#pragma warning restore 1591
}
