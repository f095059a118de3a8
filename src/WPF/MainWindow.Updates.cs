namespace IxdaRex.WPF
{
    /// <summary>The main window's update check.</summary>
    public partial class MainWindow
    {
        partial void CheckForUpdates(bool userInitiated)
        {
            AddinTable.ReduceMethod(MethodQueue.EphemeralSettings, License, userInitiated);
        }
    }
}
