using Newtonsoft.Json;
using Seldevel.Controller;
using Seldevel.Model;

namespace Seldevel.Alerts
{
	/// <summary>
	/// What an action's templates can name: {{AlertName}}, {{Host.PreferredName}},
	/// {{HistoryData}}. Properties marked JsonIgnore are not offered as template variables.
	/// </summary>
	public class AlertTemplateDataSource
	{
		public string AlertName { get; set; }

		public IHost Host { get; set; }

		/// <summary>
		/// The last samples of the alert's host, one line each.
		/// </summary>
		public virtual string HistoryData { get; set; }

		[JsonIgnore]
		public ICollector Collector { get; set; }
	}
}
