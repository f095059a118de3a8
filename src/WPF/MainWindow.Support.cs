namespace IxdaRex.WPF
{
    /// <summary>The main window's support ticket (the Help menu).</summary>
    public partial class MainWindow
    {
        partial void ConnectSupportMenu()
        {
            supportTicketMenu.Click += (s, e) => OpenSupportTicket();
        }

        /// <summary>
        /// A support ticket with the engine's state: the engine makes the bundle, the exception
        /// handler adds this machine's, and the ticket window sends it.
        /// </summary>
        private void OpenSupportTicket()
        {
            var bundle = PingServer.CreateSupportTicketExceptionBundle();
            ExceptionHandler.GenerateFile(bundle, true);
            new ResourceScope(bundle, ExceptionHandler) { Owner = this }.ShowDialog();
        }
    }
}
