using System;
using Seldevel.Controller;
using Seldevel.Model;

namespace IxdaRex {
	public class DeploymentInvoker {
		public ICollector Collector {
			get {
				return collector;
			}
			set {
				collector = value;
			}
		}

		/// <summary>
		/// Retrieves the ICollector.CollectorID of the established session collector.
		/// </summary>
		public string CollectorID {
			// Throws NullReferenceException if Collector is null.
			get {
				return Collector.CollectorID;
			}
		}

		/// <summary>
		/// Retrieves the ICollector.SessionID of the established session collector.
		/// </summary>
		public string SessionID {
			get {
				return Collector.SessionID;
			}
		}

		public string UniqueID {
			get {
				return uniqueId;
			}
			private set {
				uniqueId = value;
			}
		}

		private ICollector collector;
		public ProjectSet ul;
		public IHost um;
		public object un;
		public bool uo;
		/// <summary>
		/// Set once per instance from a new Guid and never changed here, so two invokers for one
		/// collector still differ.
		/// </summary>
		private string uniqueId = Guid.NewGuid().ToString();

		public DeploymentInvoker (IHost host, ICollector collector, bool isTargetHost, string configName, CollectorStatus status, string sentinelName) {

			Collector = collector;

			ul = new ProjectSet(0);

			// Instantiates ProjectSet members.
			ul.Host = host;
			// Update runs after Host is set and before Collector, ConfigName,
			// CollectorStatus and SentinelName are assigned, so it sees only the host and
			// isTargetHost; its result is not stored.
			bool reduced = ul.Update(0, isTargetHost, host);

			ul.Collector = collector;
			ul.ConfigName = configName;
			ul.CollectorStatus = status;
			ul.SentinelName = sentinelName;

			// Assigns lifetime values to the instance.
			um = host;
			uo = isTargetHost;
		}
	}
}
