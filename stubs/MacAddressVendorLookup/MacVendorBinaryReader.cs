// Stand-in for MacAddressVendorLookup's table reader (the library is not served): reads an OUI
// table, one entry a line: hex prefix (any length up to 12 digits, separators ignored), a tab,
// the organization. Lines starting with # are comments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace MacAddressVendorLookup
{
    public class MacVendorBinaryReader
    {
        internal readonly List<KeyValuePair<string, MacVendorInfo>> Entries = new List<KeyValuePair<string, MacVendorInfo>>();

        public async Task Init(Stream stream)
        {
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    if (line.Length == 0 || line[0] == '#')
                        continue;
                    var tab = line.IndexOf('\t');
                    if (tab <= 0)
                        continue;
                    var prefix = AddressMatcher.Normalize(line.Substring(0, tab));
                    if (prefix.Length == 0)
                        continue;
                    Entries.Add(new KeyValuePair<string, MacVendorInfo>(prefix, new MacVendorInfo(line.Substring(tab + 1).Trim())));
                }
            }
        }
    }
}
