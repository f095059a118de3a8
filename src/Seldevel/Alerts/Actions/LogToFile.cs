using System;
using System.IO;
using Seldevel.Model;
using Seldevel.Settings;

namespace Seldevel.Alerts.Actions
{
	/// <summary>
	/// Appends one line for each firing to a file; the file name is a template.
	/// </summary>
	public class LogToFile : AlertAction
	{
		public override string TypeID => "5B0F3F5E-7C1D-4C47-9A0B-2F1E6D2C8A41";

		public override string TypeName => "Log to file";

		[Setting]
		public string LogFile { get; set; }

		public override void PerformAction(ConditionState state, bool didChange, ITraceEventArgs traceEventArgs)
		{
			var path = RenderTemplate(LogFile, null, null, false);
			var line = string.Format("{0:u}\t{1}\t{2}\t{3}{4}", DateTime.UtcNow, Alert?.Name, Host?.PreferredName,
				Alert.ToTriggeredState(state, didChange), Environment.NewLine);
			File.AppendAllText(path, line);
			LastPerformResultDescription = "Logged to " + path;
		}

		protected override void PerformStart()
		{
		}

		protected override void PerformStop()
		{
		}
	}
}
