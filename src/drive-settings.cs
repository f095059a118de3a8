namespace IxdaRex
{
    /// <summary>
    /// Callback carrying a sentinel connection change.
    /// </summary>
    public delegate void DriveSettings(Seldevel.Controller.ISentinelConnectionChangedArgs args);
}
