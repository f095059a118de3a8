namespace IxdaRex
{
    /// <summary>
    /// Callback carrying a collector's route change.
    /// </summary>
    public delegate void AspectType(Seldevel.Model.IRouteChangeEventArgs args);
}
