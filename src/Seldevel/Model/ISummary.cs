using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxdaRex;

namespace Seldevel.Model
{
	/// <summary>
	/// A view over hosts of several traces: their hop results, names and collectors' changes.
	/// </summary>
	public interface ISummary : IDisposable
	{
		string UniqueID { get; }
		string Name { get; set; }
		bool IsAllTargets { get; }
		string ConfigurationID { get; }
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
