/*
 * Callback signature for host name resolution, given an IHostNameResolutionArgs object.
 */
namespace IxdaRex
{
    public delegate void PackageStack(Seldevel.Model.IHostNameResolutionArgs args);
}
