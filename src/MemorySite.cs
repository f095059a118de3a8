using Seldevel.Controller;
using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// A host of a hop row is to be renamed: the row's collector, the host and its new name.
    /// </summary>
    public delegate void MemorySite(ICollector collector, IHost host, string name);
}
