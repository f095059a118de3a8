using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IxdaRex;
using Newtonsoft.Json.Linq;
using NLog;
using Remoting;
using Seldevel.Alerts.Actions;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Settings;
using Seldevel.Settings.Server;
using Seldevel.Utils;

namespace Seldevel.Alerts
{
	/// <summary>
	/// The server's alerts. It keeps the stored configs, builds an Alert for each bound host of a
	/// collector when that collector finishes its first trace, feeds every finished trace to them,
	/// and for each firing runs the action, writes the alert log and tells the clients.
	/// </summary>
	public class AlertSystem : RemotableService, IAlertSystem
	{
		/// <summary>
		/// The name clients find this service under.
		/// </summary>
		public const string ServiceName = "AlertSystem";

		/// <summary>
		/// The alert log keeps this many newest entries.
		/// </summary>
		public const int MaxLogEntries = 1000;

		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		private static readonly Lazy<Type[]> ConditionTypes = new Lazy<Type[]>(() => FindTypes(typeof(AlertCondition)));

		private static readonly Lazy<Type[]> ActionTypes = new Lazy<Type[]>(() => FindTypes(typeof(AlertAction)));

		private readonly ContextAttribute storage;
		private readonly IPingServer pingServer;
		private readonly ILicenseService licenseService;
		private readonly Func<EmailSettings> emailSettings;
		private readonly object sync = new object();
		private readonly Dictionary<string, List<Alert>> alertsByCollector = new Dictionary<string, List<Alert>>();
		private readonly Dictionary<string, HashSet<int>> hostsByCollector = new Dictionary<string, HashSet<int>>();
		private readonly Dictionary<string, DateTime> lastTraces = new Dictionary<string, DateTime>();
		private AlertConfigCollections configs;

		public AlertSystem(IServerTransport transport, ContextAttribute storage, IPingServer pingServer, ILicenseService licenseService, Func<EmailSettings> emailSettings)
			: base(transport, ServiceName, true)
		{
			this.storage = storage;
			this.pingServer = pingServer;
			this.licenseService = licenseService;
			this.emailSettings = emailSettings;
			configs = storage.SplitClient();
		}

		public event ClientAlertActionFiredDelegate ClientAlertActionFired;

		public event ClientAlertActionTestedDelegate ClientAlertActionTested;

		public EmailSettings EmailSettings => emailSettings();

		public ConditionStateTrigger[] ConditionStateTriggers => Enumeration.GetAll<ConditionStateTrigger>().ToArray();

		public string GetAlertActionName(string alertActionTypeID)
		{
			return ActionTypes.Value.Select(t => (AlertAction)Activator.CreateInstance(t)).FirstOrDefault(a => a.TypeID == alertActionTypeID)?.TypeName;
		}

		public IEnumerable<AlertLogEntry> GetAlertLogEntries()
		{
			return storage.IncreaseAddin().ToList();
		}

		public IEnumerable<ISessionAlertConfig> GetAllAlertConfigsForSession(string sessionID)
		{
			lock (sync)
				return configs.SessionHostAlertBindings.Where(b => b.SessionID == sessionID).Cast<ISessionAlertConfig>().ToList();
		}

		public void SaveAlertConfigs(IEnumerable<AlertComponentConfigBundle> configBundles)
		{
			foreach (var bundle in configBundles)
				storage.ReduceMethod(bundle);
			Reload();
		}

		public void AddHostToAlert(int alertID, string sessionID, int hostID)
		{
			storage.UpdateMemory(new SessionHostAlertBinding { AlertID = alertID, SessionID = sessionID, HostID = hostID });
			Reload();
		}

		/// <summary>
		/// Returns null when the mask was stored, else why it was not.
		/// </summary>
		public string AddMaskToAlert(int alertID, int maskID, string mask)
		{
			FunctionCollection ipMask;
			try
			{
				ipMask = FunctionCollection.UnregisterView(mask);
			}
			catch (Exception e)
			{
				return e.Message;
			}
			storage.UncheckGroup(new HostMaskAlertBinding { ID = maskID, AlertID = alertID, IPMask = ipMask });
			Reload();
			return null;
		}

		public int GetAlertConfigCount()
		{
			lock (sync)
				return configs.AlertConfigs.Count;
		}

		/// <summary>
		/// Takes each update of a trace; a finished one is a sample for every alert of its
		/// collector.
		/// </summary>
		public void OnTraceComplete(ITraceEventArgs traceEventArgs)
		{
			if (!traceEventArgs.TraceComplete)
				return;

			List<Alert> alerts;
			lock (sync)
			{
				// The server raises a finished trace both from its last hop and from the
				// collector's own event; it is one sample.
				if (lastTraces.TryGetValue(traceEventArgs.CollectorID, out var last) && last == traceEventArgs.TraceDate)
					return;
				lastTraces[traceEventArgs.CollectorID] = traceEventArgs.TraceDate;

				if (!alertsByCollector.TryGetValue(traceEventArgs.CollectorID, out alerts))
				{
					alerts = new List<Alert>();
					alertsByCollector[traceEventArgs.CollectorID] = alerts;
					hostsByCollector[traceEventArgs.CollectorID] = new HashSet<int>();
					BuildSessionAlerts(traceEventArgs.CollectorID, alerts);
				}
				if (traceEventArgs.RouteHosts != null)
					BuildMaskAlerts(traceEventArgs.CollectorID, traceEventArgs.RouteHosts, alerts);
				alerts = alerts.ToList();
			}

			foreach (var alert in alerts)
				alert.NewSample(LatencyOf(alert, traceEventArgs.TraceDate), traceEventArgs.TraceDate, traceEventArgs);
		}

		/// <summary>
		/// The latency of the alert's host in the trace at that time.
		/// </summary>
		private static float LatencyOf(Alert alert, DateTime traceDate)
		{
			var entities = alert.Condition.Collector.Entities;
			lock (entities)
				return entities.SampleSets.TryGetValue(traceDate, out MenuList sample) ? sample.UpdateMemory(alert.Condition.Host) : NetworkSet.userData;
		}

		public override void Dispose()
		{
			lock (sync)
				StopAll();
			base.Dispose();
		}

		/// <summary>
		/// Tells the clients to test a client-side action.
		/// </summary>
		internal void OnClientAlertActionTested(AlertAction action)
		{
			ClientAlertActionTested?.Invoke(CreateClientEventArgs(action.Alert, action, ConditionState.Fail, true, null));
		}

		private void Reload()
		{
			lock (sync)
			{
				configs = storage.SplitClient();
				StopAll();
			}
		}

		private void StopAll()
		{
			foreach (var alert in alertsByCollector.Values.SelectMany(a => a))
				alert.Stop();
			alertsByCollector.Clear();
			hostsByCollector.Clear();
		}

		private void BuildSessionAlerts(string collectorID, List<Alert> alerts)
		{
			var collector = pingServer.GetCollectorByID(collectorID);
			if (collector == null)
				return;
			foreach (var binding in configs.SessionHostAlertBindings.Where(b => b.SessionID == collector.SessionID))
				AddAlert(binding.AlertID, collector, binding.HostID, alerts);
		}

		/// <summary>
		/// Each host first seen on a route of the collector gets the alerts whose mask matches its
		/// address.
		/// </summary>
		private void BuildMaskAlerts(string collectorID, int[] routeHosts, List<Alert> alerts)
		{
			var known = hostsByCollector[collectorID];
			var newHosts = routeHosts.Where(known.Add).ToList();
			if (newHosts.Count == 0 || configs.HostMaskAlertBindings.Count == 0)
				return;
			var collector = pingServer.GetCollectorByID(collectorID);
			if (collector == null)
				return;
			foreach (var hostID in newHosts)
			{
				var host = collector.GetHost(hostID);
				if (host?.IPAddress == null)
					continue;
				foreach (var binding in configs.HostMaskAlertBindings.Where(b => b.IPMask.UpdateMemory(host.IPAddress)))
					AddAlert(binding.AlertID, collector, hostID, alerts);
			}
		}

		private void AddAlert(int alertID, ICollector collector, int hostID, List<Alert> alerts)
		{
			try
			{
				var alert = BuildAlert(alertID, collector, hostID);
				if (alert == null)
					return;
				alert.AlertActionFired += OnAlertActionFired;
				alert.AlertLogEvent += (a, action, message) => Log.Warn("Alert {0}: {1}", a.Name, message);
				alert.Start();
				alerts.Add(alert);
				collector.SetHostHasAlert(hostID, true);
			}
			catch (Exception e)
			{
				Log.Error(e, "Alert {0} could not be built for host {1}", alertID, hostID);
			}
		}

		private Alert BuildAlert(int alertID, ICollector collector, int hostID)
		{
			var alertConfig = configs.AlertConfigs.FirstOrDefault(a => a.ID == alertID);
			var conditionConfig = configs.ConditionConfigs.FirstOrDefault(c => c.ID == alertConfig?.ConditionID);
			if (conditionConfig == null)
				return null;

			var host = collector.GetHost(hostID);
			var condition = CreateCondition(conditionConfig);
			condition.Collector = BookmarkStack.ReduceMethod(collector);
			condition.Host = condition.Collector.Hosts.GetHostByHostID(hostID);

			var actions = new List<AlertAction>();
			foreach (var actionConfig in alertConfig.ActionIDs.Select(id => configs.ActionsConfigs.FirstOrDefault(a => a.ID == id)).Where(a => a != null))
			{
				var action = CreateAction(actionConfig);
				action.Collector = collector;
				action.Host = host;
				action.PingServer = pingServer;
				action.LicenseService = licenseService;
				action.AlertSystem = this;
				// The e-mail's graphs are drawn on this machine's image canvas, its session data
				// exported with this machine's platform.
				if (action is SendEmail email)
				{
					email.CreatePlatformCanvas = size => new NGraphics.SystemDrawingImageCanvas(size);
					email.PP2ExportPlatformInfo = ExportPlatformInfo;
				}
				actions.Add(action);
			}

			return new Alert
			{
				AlertID = alertConfig.ID,
				Name = alertConfig.Name,
				Condition = condition,
				Actions = actions,
				SessionID = collector.SessionID,
				HostID = hostID,
				CollectorID = collector.CollectorID
			};
		}

		private static void ExportPlatformInfo(out string machineInfo, out OptionsCollection platform, out string os, out string build)
		{
			machineInfo = Environment.MachineName;
			platform = PackageManager.ProductInfo.PP2Platform;
			os = Environment.OSVersion.ToString();
			build = PackageManager.ProductInfo.AboutInfo.ToString();
		}

		/// <summary>
		/// A condition of the stored type, with its stored settings laid over the defaults.
		/// </summary>
		public static AlertCondition CreateCondition(AlertConditionConfig config)
		{
			var type = ConditionTypes.Value.First(t => ((AlertCondition)Activator.CreateInstance(t)).TypeID == config.ConditionType);
			var condition = (AlertCondition)SettingsBase.Deserialize(config.ConfigData ?? new JObject(), type);
			condition.ID = config.ID;
			condition.Name = config.Name;
			condition.ConditionType = config.ConditionType;
			return condition;
		}

		/// <summary>
		/// An action of the stored type, with its stored settings laid over the defaults.
		/// </summary>
		public static AlertAction CreateAction(AlertActionConfig config)
		{
			var type = ActionTypes.Value.First(t => ((AlertAction)Activator.CreateInstance(t)).TypeID == config.ActionType);
			var action = (AlertAction)SettingsBase.Deserialize(config.ConfigData ?? new JObject(), type);
			action.ID = config.ID;
			action.Name = config.Name;
			action.ActionType = config.ActionType;
			action.StateTrigger = config.StateTrigger ?? action.StateTrigger;
			return action;
		}

		/// <summary>
		/// The condition or action kinds of this program. Under Mono the types that derive from
		/// WPF types cannot be loaded, so the load error's list of the types that could is used.
		/// </summary>
		private static Type[] FindTypes(Type baseType)
		{
			Type[] types;
			try
			{
				types = baseType.Assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types;
			}
			return types.Where(t => t != null && !t.IsAbstract && t.IsSubclassOf(baseType) && t.GetConstructor(Type.EmptyTypes) != null).ToArray();
		}

		private void OnAlertActionFired(Alert alert, AlertAction action, AlertCondition condition, ConditionState state, bool conditionDidChange, ITraceEventArgs traceEventArgs)
		{
			try
			{
				action.PerformAction(state, conditionDidChange, traceEventArgs);
			}
			catch (Exception e)
			{
				action.LastPerformResultDescription = e.Message;
			}

			try
			{
				storage.ReducePlugin(new AlertLogEntry
				{
					AlertID = alert.AlertID,
					AlertActionID = action.ID,
					AlertActionType = action.ActionType,
					AlertConditionID = condition.ID,
					SessionID = alert.SessionID,
					HostID = alert.HostID,
					Timestamp = DateTime.UtcNow,
					ConditionState = Alert.ToTriggeredState(state, conditionDidChange),
					ActionDesc = action.LastPerformResultDescription
				}, MaxLogEntries);
			}
			catch (Exception e)
			{
				Log.Error(e, "The alert log could not be written");
			}

			ClientAlertActionFired?.Invoke(CreateClientEventArgs(alert, action, state, conditionDidChange, traceEventArgs));
		}

		private static ClientAlertActionEventArgs CreateClientEventArgs(Alert alert, AlertAction action, ConditionState state, bool conditionDidChange, ITraceEventArgs traceEventArgs)
		{
			return new ClientAlertActionEventArgs
			{
				AlertID = alert?.AlertID ?? 0,
				AlertName = alert?.Name,
				HostID = alert?.HostID ?? 0,
				SessionID = alert?.SessionID,
				AlertActionID = action.ID,
				AlertActionType = action.ActionType,
				SerializedAlertAction = action.Serialize(),
				ConditionStatePassed = state == ConditionState.Pass,
				ConditionStateChanged = conditionDidChange,
				TraceEventArgs = traceEventArgs
			};
		}
	}
}
