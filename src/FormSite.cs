using Seldevel.Controller;

namespace IxdaRex
{
    /// <summary>
    /// A session's dynamic DNS mode changed.
    /// </summary>
    public delegate void FormSite(ISessionDynamicDnsModeChangedEventArgs args);
}
