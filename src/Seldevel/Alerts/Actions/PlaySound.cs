using Seldevel.Model;
using Seldevel.Settings;

namespace Seldevel.Alerts.Actions
{
	/// <summary>
	/// Plays a sound file on the connected clients: the server only reports the firing, and each
	/// client plays SoundFile when it is told of it.
	/// </summary>
	public class PlaySound : AlertAction
	{
		public override string TypeID => "3F6A9E20-1B4C-4D8E-A5F7-0C2B8E4D6A19";

		public override string TypeName => "Play sound";

		[Setting]
		public string SoundFile { get; set; }

		public override void PerformAction(ConditionState state, bool didChange, ITraceEventArgs traceEventArgs)
		{
			LastPerformResultDescription = "Played " + SoundFile;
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
