using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace IxdaRex
{
    /// <summary>
    /// Resolves a host name straight through the system resolver, to one address of the family
    /// asked for (Unspecified: any).
    /// </summary>
    public static class PathFactory
    {
        public enum PageEditor
        {
            keywordsList,
            /// <summary>An address was found.</summary>
            pathHandle,
            /// <summary>The lookup failed.</summary>
            userData,
            /// <summary>The host has no address of the family asked for.</summary>
            versionLength
        }

        public class StubConverter
        {
            public PageEditor Result { get; set; }

            public IPAddress Address { get; set; }
        }

        public static StubConverter UpdateMemory(string hostname, AddressFamily family)
        {
            IPAddress[] addresses;
            try
            {
                addresses = Dns.GetHostAddresses(hostname);
            }
            catch (SocketException)
            {
                return new StubConverter { Result = PageEditor.userData };
            }
            var address = addresses.FirstOrDefault(candidate => family == AddressFamily.Unspecified || candidate.AddressFamily == family);
            return address == null
                ? new StubConverter { Result = PageEditor.versionLength }
                : new StubConverter { Result = PageEditor.pathHandle, Address = address };
        }
    }
}
