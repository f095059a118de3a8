using Seldevel.Model;

namespace IxdaRex
{
    /// <summary>
    /// A host of the trace graph is asked for, with its hop number.
    /// </summary>
    public delegate void PackageToken(IHost host, int hop);
}
