using Newtonsoft.Json.Linq;

namespace Seldevel.Alerts
{
	/// <summary>
	/// A stored action: its type ID, its settings as JSON and when it fires.
	/// </summary>
	public class AlertActionConfig
	{
		public int ID { get; set; }

		public string Name { get; set; }

		public JObject ConfigData { get; set; }

		public string ActionType { get; set; }

		public ConditionStateTrigger StateTrigger { get; set; }
	}
}
