// Stand-in for Zeroconf's host record (the library is not served): a resolved service instance.
namespace Zeroconf
{
    public interface IZeroconfHost
    {
        string DisplayName { get; }

        string IPAddress { get; }
    }
}
