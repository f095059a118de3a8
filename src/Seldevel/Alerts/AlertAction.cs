using System;
using System.Collections.Generic;
using Mustache;
using NLog;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Settings;

namespace Seldevel.Alerts
{
	/// <summary>
	/// What an alert does when its condition reaches the state StateTrigger names. Its [Setting]
	/// properties are what the stored config holds.
	/// </summary>
	public abstract class AlertAction : SettingsBase
	{
		public const string AttachDataToken = "data";
		public const string AttachScreenshotToken = "screenshot";
		public const string AttachTracegraphToken = "tracegraph";
		public const string AttachTimeGraphToken = "timegraph";

		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		protected AlertAction() : base()
		{
			StateTrigger = ConditionStateTrigger.EachTimeAlertConditionsFail;
		}

		public abstract string TypeID { get; }

		public abstract string TypeName { get; }

		public int ID { get; set; }

		public string Name { get; set; }

		public string ActionType { get; set; }

		public ConditionStateTrigger StateTrigger { get; set; }

		/// <summary>
		/// What the last run did, written to the alert log.
		/// </summary>
		public string LastPerformResultDescription { get; set; }

		public Alert Alert { get; set; }

		public ICollector Collector { get; set; }

		public IHost Host { get; set; }

		public IPingServer PingServer { get; set; }

		public ILicenseService LicenseService { get; set; }

		public IAlertSystem AlertSystem { get; set; }

		public void Start()
		{
			PerformStart();
		}

		public void Stop()
		{
			PerformStop();
		}

		protected abstract void PerformStart();

		protected abstract void PerformStop();

		public abstract void PerformAction(ConditionState state, bool didChange, ITraceEventArgs traceEventArgs);

		/// <summary>
		/// Runs the action once as a test: null when it worked, else the error text.
		/// </summary>
		public virtual string PerformTestAlert()
		{
			try
			{
				PerformAction(ConditionState.Fail, true, null);
			}
			catch (Exception e)
			{
				while (e.InnerException != null)
					e = e.InnerException;
				return e.Message;
			}
			return null;
		}

		/// <summary>
		/// Renders a template against the data source, or against this action's own data when
		/// there is none. With allowParsingFailure, a template that does not compile or names a
		/// missing value comes back as it is.
		/// </summary>
		public string RenderTemplate(string template, AlertTemplateDataSource templateDataSource, FormatCompiler compiler, bool allowParsingFailure)
		{
			try
			{
				var generator = (compiler ?? new FormatCompiler()).Compile(template ?? string.Empty);
				return generator.Render(templateDataSource ?? CreateDefaultTemplateDataSource());
			}
			catch (Exception e) when (allowParsingFailure && (e is FormatException || e is KeyNotFoundException))
			{
				return template;
			}
		}

		public AlertTemplateDataSource CreateDefaultTemplateDataSource()
		{
			return new AlertTemplateDataSource
			{
				AlertName = Alert?.Name,
				Host = Host,
				Collector = Collector,
				HistoryData = Alert?.GetHistoryData()
			};
		}

		/// <summary>
		/// The file name an attachment made from an attach tag is sent under.
		/// </summary>
		public string GetAttachmentFilename(ICollector collector, string token)
		{
			return token + (token == AttachDataToken ? ".pp2" : ".png");
		}

		protected void TriggerContextException(Exception ex)
		{
			Log.Error(ex);
		}
	}
}
