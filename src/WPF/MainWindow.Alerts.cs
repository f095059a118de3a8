namespace IxdaRex.WPF
{
    /// <summary>The main window's alert log.</summary>
    public partial class MainWindow
    {
        partial void ShowAlertLog()
        {
            new StubCollection(new DeploymentScope(AlertSystem, PingServer)) { Owner = this }.Show();
        }
    }
}
