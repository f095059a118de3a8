using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxdaRex;
using Remoting;

namespace Seldevel.Model
{
	/// <summary>
	/// A view over hosts of several traces: their hop results, names and collectors' changes.
	/// </summary>
	[Contract(1)]
	public interface ISummary : IDisposable
	{
		[Member(1)]
		string UniqueID { get; set; }
		[Member(2)]
		string Name { get; set; }
		[Member(3)]
		bool IsAllTargets { get; set; }
		[Member(4)]
		string ConfigurationID { get; set; }
		/// <summary>The summary's service on the server, which its client proxy calls.</summary>
		[Member(5)]
		string ContractID { get; set; }
		IEnumerable<ISummaryHost> Hosts { get; }

		bool AnyRequireEntireDataAggregation();
		Task SetConfigIDAsync(string configID);
		void AddHost(string collectorID, int hostID);
		void RemoveHost(string collectorID, int hostID);
		void RemoveAllHostsFromSession(string collectorID);

		event ControlSite TraceHopEvent;
		event PackageStack HostNameResolved;
		event SelectionOptions TargetHostChanged;
		event ResourceSet SummaryChanged;
		event Action<string, string> SummaryRenamed;
		event PartitionSet CollectorConfigurationChanged;
		event ClientStream CollectorStatusChanged;
	}
}
