/*
 * Adds nothing beyond handing the owning configuration to DisplaySettings.
 */
namespace Seldevel.Settings
{
	public class WindowsDisplaySettings : DisplaySettings
	{
		public WindowsDisplaySettings(BaseConfiguration baseSettings)
			: base(baseSettings)
		{
		}
	}
}
