namespace Seldevel.Settings
{
	public delegate void DisplaySettingsChangedHandler(DisplaySettings settings);
}
