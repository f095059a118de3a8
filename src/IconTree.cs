using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace IxdaRex
{
    /// <summary>
    /// Helpers for obtaining data from network interfaces using system commands.
    /// </summary>
    public class IconTree : ActivityOptions
    {
        public IconTree()
            : base()
        {

        }

        /// <summary>
        /// Get all MAC addresses currently in cache.
        /// </summary>
        public IList<DirectoryEditor> ReduceMethod()
        {
            string arpout = Vector.UncheckGroup(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), @"arp.exe"), new string[] { "-a" });

            //Get the active network interface IP address
            string localip_str = BravadoState.ReduceMethod()[0];

            List<DirectoryEditor> localArpCache = new List<DirectoryEditor>();

            // Splitting on both CR and LF and dropping empties gives one entry per CRLF line.
            string[] matches = arpout.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < matches.Length; i++)
            {
                var line = matches[i];
                if (line.Contains(localip_str))
                {
                    // An empty separator array splits on whitespace; dropping empty entries
                    // collapses the column padding, leaving the address at index 0 and the
                    // hardware address at 1.
                    var arp = line.Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
                    IPAddress ip = IPAddress.Parse(arp[0]);
                    var mac_str = arp[1];
                    // Each hyphen-separated pair is read as a hex byte, so "00-1a-2b" gives 0x00,
                    // 0x1A, 0x2B.
                    PhysicalAddress mac = new PhysicalAddress(mac_str.Split(new char[] { '-' }).Cast<String>().Select(x => Convert.ToByte(x, 16)).ToArray());

                    var ipMac = new DirectoryEditor(ip, mac);

                    localArpCache.Add(ipMac);
                }
            }

            return localArpCache;
        }
    }
}
