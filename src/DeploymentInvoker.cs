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

		public DeploymentInvoker (IHost keywordsList, ICollector pathHandle, bool userData, string versionLength, CollectorStatus nodeMap, string variableList) {

			Collector = pathHandle;

			ul = new ProjectSet(0);

			// Instantiates ProjectSet members.
			ul.Host = keywordsList;
			// Update runs after Host is set and before Collector, ConfigName,
			// CollectorStatus and SentinelName are assigned, so it sees only the host and
			// userData; its result is not stored.
			bool reduced = ul.Update(0, userData, keywordsList);

			ul.Collector = pathHandle;
			ul.ConfigName = versionLength;
			ul.CollectorStatus = nodeMap;
			ul.SentinelName = variableList;

			// Assigns lifetime values to the instance.
			um = keywordsList;
			uo = userData;
		}
	}
}
