namespace Seldevel.Alerts
{
    /// <summary>
    /// A host of a session whose alerts the alerts panel's pages show and edit.
    /// </summary>
    public class AlertTarget
    {
        public int HostID { get; set; }

        public string SessionID { get; set; }
    }
}
