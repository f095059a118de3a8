namespace Seldevel.Settings
{
	public delegate void GeneralSettingsChangedHandler(GeneralSettings settings);
}
