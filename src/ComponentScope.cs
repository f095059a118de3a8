/*
 * Builds a list of IP-to-physical-address pairs by splitting the text returned from
 * DomainStream.CopyPciture into lines and parsing only those lines that contain a marker string.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Collections.Generic;

namespace IxdaRex
{
    public class ComponentScope : ContextQueue
    {
        public IList<MemoryAttribute> ClearTextFile()
        {
            var arpExe = string.Format(StoreTree.ClearTextFile(8386), Environment.GetFolderPath(Environment.SpecialFolder.SystemX86));
            arpExe = DomainStream.CopyPciture(arpExe, new[] { StoreTree.ClearTextFile(8409) });

            var macIpPairs = new List<MemoryAttribute>();

            // Both CR and LF count as separators and empty entries are dropped, so CRLF line
            // endings produce no blank lines.
            var lines = arpExe.Split(new char[] {'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++)
            {
                var line = lines[i];
                if (line.Contains(StoreTree.ClearTextFile(8414)))
                {
                    var pieces = line.Split(GroupDesigner.ClearTextFile(0), StringSplitOptions.RemoveEmptyEntries);

                    var ip = System.Net.IPAddress.Parse(pieces[0]);
                    var macAddressString = pieces[1];

                    // Each dash-separated piece is read as hex, so "00-1a-ff" becomes bytes 0x00,
                    // 0x1A, 0xFF; a non-hex piece makes Convert.ToByte throw and ends the whole
                    // call.
                    var addr = new PhysicalAddress(macAddressString.Split(new char[] {'-'}).Select(part => System.Convert.ToByte(part, 16)).ToArray());
                    var entry = new MemoryAttribute(ip, addr);
                    macIpPairs.Add(entry);
                }
            }

            return macIpPairs;
        }
    }
}
