namespace IxdaRex.WPF
{
    /// <summary>The main window's alert log.</summary>
    public partial class MainWindow
    {
        /// <summary>A connection through a transport reaches the engine's alert system by its proxy.</summary>
        partial void ConnectAlertSystem()
        {
            if (Connection.Transport != null && Connection.AlertSystem == null)
                Connection.AlertSystem = new Seldevel.Alerts.AlertSystemProxy(Seldevel.Alerts.AlertSystem.ServiceName, Connection.Transport);
        }

        partial void ShowAlertLog()
        {
            new StubCollection(new DeploymentScope(AlertSystem, PingServer)) { Owner = this }.Show();
        }
    }
}
