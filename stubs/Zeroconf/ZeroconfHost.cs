// Stand-in for Zeroconf's host record (the library is not served).
namespace Zeroconf
{
    internal class ZeroconfHost : IZeroconfHost
    {
        public string DisplayName { get; set; }

        public string IPAddress { get; set; }
    }
}
