using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// One hop's result in a trace.
    /// </summary>
    public delegate void ControlSite(ITraceEventArgs args);
}
