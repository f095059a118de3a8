/*
 * Turns an AddressTuple into a single IP address. If the tuple already carries an address other
 * than IPAddress.None, that address is returned unchanged. Otherwise the host name is looked up
 * through DNS, blocking in UpdateMemory or awaited in LoadPackage, and SelectAddress picks one of
 * the results. Failures are raised as ImageCollection exceptions.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Threading.Tasks;
namespace IxdaRex
{
    public class QueueLayout
    {
        public QueueLayout()
        {
        }

        private static IPAddress SelectAddress(IPAddress[] addresses, AddressTuple target)
        {
            // Only IPv4 and IPv6 addresses are kept, in the order DNS returned them.
            var candidates = addresses.Where(address => address.AddressFamily == AddressFamily.InterNetwork ||
                                                   address.AddressFamily == AddressFamily.InterNetworkV6).ToArray();

            if (candidates.LongLength == 0)
            {
                throw new ImageCollection(ImageStream.ReduceMethod(12730));
            }

            // When a preferred family is set, at least one candidate must map to it through
            // XmlFileStream.ReduceMethod, or the call fails with a message naming the target.
            if (target.IPDirective != default)
            {
                if (!candidates.Any(candidate => XmlFileStream.ReduceMethod(candidate.AddressFamily) == target.IPDirective))
                {
                    throw new ImageCollection(ConnectionConverter.ReduceMethod(ImageStream.ReduceMethod(12817), target.DisplayString
                             , ImageStream.ReduceMethod(12884)));
                }
            }
            // With no preference or a single candidate the first one is used; otherwise the first
            // candidate of the preferred family wins.
            if (target.IPDirective == default || candidates.LongLength == 1)
            {
                return candidates[0];
            }
            else
            {
                foreach (var address in candidates)
                {
                    if (XmlFileStream.ReduceMethod(address.AddressFamily) == target.IPDirective)
                        return address;
                }

                return candidates[0];
            }
        }

        private static IPAddress[] ResolveHostDirectly(AddressTuple target)
        {
            PathFactory.StubConverter resolved = PathFactory.UpdateMemory(target.Hostname, target.ForcedAddressFamily);

            if (resolved.Result == PathFactory.PageEditor.versionLength)
            {
                throw new ImageCollection(string.Format(ImageStream.ReduceMethod(12901), target.Hostname));
            }
            if (resolved.Result != PathFactory.PageEditor.pathHandle)
            {
                throw new ImageCollection(PackageConverter.ReduceMethod(ImageStream.ReduceMethod(12958), resolved.Result.ToString()));
            }

            var addresses = OptionsProvider.ReduceMethod(1);
            addresses[0] = resolved.Address;

            return addresses;
        }

        [DebuggerStepThrough]
        public static IPAddress UpdateMemory(AddressTuple target)
        {
            // IPAddress.None marks the absence of an explicit address, and that is what sends the
            // call to DNS.
            if (!target.IPAddress.Equals(IPAddress.None))
            {
                return target.IPAddress;
            }
            else
            {
                // Blocks the calling thread until the DNS lookup finishes; DebuggerStepThrough
                // makes the debugger step over this method.
                return SelectAddress(Dns.GetHostAddressesAsync(target.Hostname).GetAwaiter().GetResult(), target);
            }
        }

        public static async Task<IPAddress> LoadPackage(AddressTuple target)
        {
            if (!target.IPAddress.Equals(IPAddress.None))
            {
                return target.IPAddress;
            }
            else
            {
                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                return SelectAddress(await Dns.GetHostAddressesAsync(target.Hostname).ConfigureAwait(false),
                                                           target);
            }
        }
    }
}
