using System.Collections.Generic;

namespace Seldevel.Alerts
{
	/// <summary>
	/// Everything the alert store holds, as loaded at once.
	/// </summary>
	public class AlertConfigCollections
	{
		public List<HostMaskAlertBinding> HostMaskAlertBindings { get; } = new List<HostMaskAlertBinding>();

		public List<SessionHostAlertBinding> SessionHostAlertBindings { get; } = new List<SessionHostAlertBinding>();

		public List<AlertConfig> AlertConfigs { get; } = new List<AlertConfig>();

		public List<AlertConditionConfig> ConditionConfigs { get; } = new List<AlertConditionConfig>();

		public List<AlertActionConfig> ActionsConfigs { get; } = new List<AlertActionConfig>();
	}
}
