using System.Linq;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// Resolution result of a single <see cref="IHost"/> using a given method
    /// </summary>
    [Remoting.ConstructClass(Remoting.ConstructType.All)]
    public class BuilderSet : IHostNameResolutionArgs
    {
        private string _CollectorID;
        private int _HostID;
        private string _AliasName;
        private string _HostName;

        public BuilderSet(IHost host)
        {
            // CollectorID is not taken from the host and stays null until set; a null host throws.
            HostID = host.HostID;
            AliasName = host.AliasName;
            HostName = host.HostName;
        }

        public BuilderSet()
        {
        }

        public string CollectorID
        {
            get => _CollectorID;
            set => _CollectorID = value;
        }

        public int HostID
        {
            get => _HostID;
            set => _HostID = value;
        }

        public string AliasName
        {
            get => _AliasName;
            set => _AliasName = value;
        }

        public string HostName
        {
            get => _HostName;
            set => _HostName = value;
        }
    }
}
