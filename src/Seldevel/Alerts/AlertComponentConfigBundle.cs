using System.Collections.Generic;

namespace Seldevel.Alerts
{
	/// <summary>
	/// One alert with its condition and actions, saved together.
	/// </summary>
	public class AlertComponentConfigBundle
	{
		public AlertConfig AlertConfig { get; set; }

		public AlertConditionConfig ConditionConfig { get; set; }

		public List<AlertActionConfig> ActionConfigs { get; set; } = new List<AlertActionConfig>();
	}
}
