/*
 * Platform layers over ClientSettings: a workstation level adds two properties, and Windows and
 * Mac levels add one flag each, none carrying a Setting attribute.
 */
namespace Seldevel.Settings
{
	public class WorkStationSettings : ClientSettings
	{
		public bool LaunchOnStartup { get; set; }

		public System.DateTime HideMaintReminderTill { get; set; }
	}

	public class WindowsSettings : WorkStationSettings
	{
		public bool MinimizeToTray { get; set; }
	}

	public class MacSettings : WorkStationSettings
	{
		public bool DoSomeCoolMacThing { get; set; }
	}
}
