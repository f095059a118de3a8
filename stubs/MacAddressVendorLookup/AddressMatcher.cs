// Stand-in for MacAddressVendorLookup's matcher (the library is not served): the vendor of a MAC
// address is the entry with the longest prefix that the address starts with.
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Text;

namespace MacAddressVendorLookup
{
    public class AddressMatcher
    {
        private readonly Dictionary<string, MacVendorInfo> byPrefix = new Dictionary<string, MacVendorInfo>();

        private readonly int longest;

        public AddressMatcher(MacVendorBinaryReader reader)
        {
            foreach (var entry in reader.Entries)
            {
                byPrefix[entry.Key] = entry.Value;
                if (entry.Key.Length > longest)
                    longest = entry.Key.Length;
            }
        }

        public MacVendorInfo FindInfo(PhysicalAddress address)
        {
            if (address == null)
                return null;
            var hex = Normalize(address.ToString());
            for (var length = System.Math.Min(longest, hex.Length); length > 0; length--)
            {
                MacVendorInfo info;
                if (byPrefix.TryGetValue(hex.Substring(0, length), out info))
                    return info;
            }
            return null;
        }

        internal static string Normalize(string text)
        {
            var hex = new StringBuilder(12);
            foreach (var c in text)
                if (System.Uri.IsHexDigit(c))
                    hex.Append(char.ToUpperInvariant(c));
            return hex.ToString();
        }
    }
}
