using System;
using System.Net;
using Newtonsoft.Json;

namespace Seldevel.Alerts
{
	/// <summary>
	/// The data of an e-mail: the same values, given as HTML while IsHtml is set.
	/// </summary>
	public class EmailAlertTemplateDataSource : AlertTemplateDataSource
	{
		private string historyData;

		[JsonIgnore]
		public bool IsHtml { get; set; } = true;

		[JsonIgnore]
		public AlertConditionConfig ConditionConfig { get; set; }

		public override string HistoryData
		{
			get
			{
				if (!IsHtml || historyData == null)
					return historyData;
				return WebUtility.HtmlEncode(historyData).Replace(Environment.NewLine, "<br />" + Environment.NewLine);
			}
			set { historyData = value; }
		}

		public static EmailAlertTemplateDataSource Create(AlertTemplateDataSource dataSource, AlertConditionConfig conditionConfig)
		{
			return new EmailAlertTemplateDataSource
			{
				AlertName = dataSource.AlertName,
				Host = dataSource.Host,
				HistoryData = dataSource.HistoryData,
				Collector = dataSource.Collector,
				ConditionConfig = conditionConfig
			};
		}
	}
}
