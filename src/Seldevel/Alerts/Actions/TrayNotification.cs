using Seldevel.Model;
using Seldevel.Settings;

namespace Seldevel.Alerts.Actions
{
	/// <summary>
	/// Turns the clients' tray icon red and/or shows a popup: the server only reports the firing,
	/// and each client shows it when it is told of it.
	/// </summary>
	public class TrayNotification : AlertAction
	{
		public override string TypeID => "C7E1D5B3-8A2F-4E6C-9B0D-4F3A2E1C7B58";

		public override string TypeName => "Tray notification";

		[Setting("true")]
		public bool ChangeIconRed { get; set; }

		[Setting("true")]
		public bool ShouldPopupMessage { get; set; }

		[Setting]
		public string PopupMessageTemplate { get; set; }

		public override void PerformAction(ConditionState state, bool didChange, ITraceEventArgs traceEventArgs)
		{
			LastPerformResultDescription = ShouldPopupMessage ? RenderTemplate(PopupMessageTemplate, null, null, true) : TypeName;
		}

		public override string PerformTestAlert()
		{
			(AlertSystem as AlertSystem)?.OnClientAlertActionTested(this);
			return null;
		}

		protected override void PerformStart()
		{
		}

		protected override void PerformStop()
		{
		}
	}
}
