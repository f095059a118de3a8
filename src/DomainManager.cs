using Seldevel.Controller;

namespace IxdaRex
{
    /// <summary>
    /// A session's persistence mode changed.
    /// </summary>
    public delegate void DomainManager(ISessionPersistenceModeChangedEventArgs args);
}
