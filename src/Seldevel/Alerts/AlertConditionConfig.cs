using Newtonsoft.Json.Linq;

namespace Seldevel.Alerts
{
	/// <summary>
	/// A stored condition: its type ID and its settings as JSON.
	/// </summary>
	public class AlertConditionConfig
	{
		public int ID { get; set; }

		public string Name { get; set; }

		public JObject ConfigData { get; set; }

		public string ConditionType { get; set; }
	}
}
