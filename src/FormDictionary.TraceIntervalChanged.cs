using Seldevel.Controller;

namespace IxdaRex
{
    /// <summary>
    /// A collector's trace interval changed.
    /// </summary>
    public delegate void FormDictionary(ITraceIntervalChangedArgs args);
}
