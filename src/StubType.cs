using System;

namespace IxdaRex
{
    /// <summary>
    /// The grids a column is shown in (flags): the trace grid and the summary grid.
    /// </summary>
    [Flags]
    public enum StubType
    {
        addressAvailable = 1,
        lockDisposed = 2
    }
}
