namespace IxdaRex
{
    internal sealed class MenuItemSettingsStreamSettings
    {
        internal static WPF.WpfScreenshot currentWrapper;
    }
}
