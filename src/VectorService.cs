using System;

namespace IxdaRex
{
    /// <summary>
    /// No wait handle list yet: the UDP receive worker rebuilds its list when it finds this.
    /// </summary>
    internal sealed class VectorService
    {
        internal static IntPtr[] currentWrapper;
    }
}
