// Stand-in for SsdpRadar's device record (the library is not served): one answering device.
using System;
using System.Net;

namespace SsdpRadar
{
    public class SsdpDevice
    {
        public IPAddress RemoteEndPoint { get; internal set; }

        /// <summary>
        /// The SERVER header of the reply.
        /// </summary>
        public string Server { get; internal set; }

        /// <summary>
        /// The description read from the LOCATION page; null when it could not be read in time.
        /// </summary>
        public SsdpDeviceInfo Info { get; internal set; }

        internal Uri Location { get; set; }
    }
}
