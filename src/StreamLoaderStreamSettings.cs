namespace IxdaRex
{
    internal sealed class StreamLoaderStreamSettings
    {
        internal static TreeNodeSettings.DataGridDeviceRow[] currentWrapper;
    }
}
