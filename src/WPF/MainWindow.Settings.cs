namespace IxdaRex.WPF
{
    /// <summary>The main window's settings window (the engine and display settings commands).</summary>
    public partial class MainWindow
    {
        partial void ShowSettings()
        {
            new ConnectionTree(Connection, Settings) { Owner = this }.ShowDialog();
            EditEditor();
        }
    }
}
