using System;

namespace IxdaRex
{
    /// <summary>
    /// An exception raised by a packet generator; collectorID is null when no collector is concerned.
    /// </summary>
    public delegate void AspectAttribute(Exception ex, string collectorID);
}
