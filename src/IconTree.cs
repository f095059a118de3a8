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
            // The kernel's neighbour table, which Linux lists in /proc/net/arp where Windows has
            // arp.exe -a: a header line, then IP address, HW type, flags, HW address, mask, device.
            string arpout = File.ReadAllText("/proc/net/arp");

            List<DirectoryEditor> localArpCache = new List<DirectoryEditor>();

            // Splitting on both CR and LF and dropping empties gives one entry per line.
            string[] matches = arpout.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 1; i < matches.Length; i++)
            {
                var line = matches[i];
                // An empty separator array splits on whitespace; dropping empty entries
                // collapses the column padding.
                var arp = line.Split(new char[0], StringSplitOptions.RemoveEmptyEntries);
                // Flag 0x2 marks a resolved neighbour; one still being resolved has no hardware
                // address yet.
                if (arp.Length >= 6 && (Convert.ToInt32(arp[2], 16) & 2) != 0)
                {
                    IPAddress ip = IPAddress.Parse(arp[0]);
                    var mac_str = arp[3];
                    // Each colon-separated pair is read as a hex byte, so "00:1a:2b" gives 0x00,
                    // 0x1A, 0x2B.
                    PhysicalAddress mac = new PhysicalAddress(mac_str.Split(new char[] { ':' }).Select(x => Convert.ToByte(x, 16)).ToArray());

                    var ipMac = new DirectoryEditor(ip, mac);

                    localArpCache.Add(ipMac);
                }
            }

            return localArpCache;
        }
    }
}
