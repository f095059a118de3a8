namespace IxdaRex
{
    /// <summary>
    /// Callback carrying a sentinel's online status change.
    /// </summary>
    public delegate void DirectoryConverter(Seldevel.Controller.IMagnetoSentinelOnlineStatusChangedArgs args);
}
