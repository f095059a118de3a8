namespace IxdaRex
{
    /// <summary>
    /// Callback carrying a sentinel offline notification.
    /// </summary>
    public delegate void FunctionTree(Seldevel.Controller.ISentinelOfflineNotificationArgs args);
}
