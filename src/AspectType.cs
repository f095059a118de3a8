namespace IxdaRex
{
    /// <summary>
    /// A trace stored a route that was not known before.
    /// </summary>
    public delegate void AspectType(Seldevel.Model.IRoute route);
}
