using Seldevel.Controller;

namespace IxdaRex
{
    /// <summary>
    /// A collector's status changed.
    /// </summary>
    public delegate void ClientStream(ICollectorStatusEventArgs args);
}
