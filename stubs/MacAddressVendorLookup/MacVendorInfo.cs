// Stand-in for MacAddressVendorLookup's vendor record (the library is not served).
namespace MacAddressVendorLookup
{
    public class MacVendorInfo
    {
        public MacVendorInfo(string organization)
        {
            Organization = organization;
        }

        public string Organization { get; }
    }
}
