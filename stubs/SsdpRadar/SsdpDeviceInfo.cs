// Stand-in for SsdpRadar's device description (the library is not served): the LOCATION page's device.
namespace SsdpRadar
{
    public class SsdpDeviceInfo
    {
        public string FriendlyName { get; internal set; }
    }
}
