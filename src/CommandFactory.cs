using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// A new trace of a collector has started.
    /// </summary>
    public delegate void CommandFactory(INextTraceStartedEventArgs args);
}
