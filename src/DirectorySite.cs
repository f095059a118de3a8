using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// Whether a host of a collector may show a time graph.
    /// </summary>
    public delegate bool DirectorySite(IHost host, string collectorHostID);
}
