using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// The names of the files a support ticket attaches from each data folder: the three settings
    /// files of SettingStorage and the program's log.
    /// </summary>
    public static class WidgetService
    {
        public const string DiskEditor = SettingStorage.CLIENT_SETTINGS_FILE;

        public const string DustLog = SettingStorage.SERVER_SETTINGS_FILE;

        public const string InkBall = "maghub_settings.json";

        public const string MarbleService = OptionsInfo.LogFileName;
    }
}
