/*
 * Resolves an IP address to a host name through reverse DNS, in a blocking form and an async form
 * that return different values on failure.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace IxdaRex
{
    class VectorOptions : PluginManager, IDisposable
    {
        public void Dispose()
        {
        }

        public string ClearTextFile(IPAddress address)
        {
            try
            {
                return Dns.GetHostEntry(address).HostName;
            }
            catch
            {
                // ignore
            }
            return null;
        }

        public async Task<string> CopyPciture(IPAddress address)
        {
            try
            {
                var entry = await Dns.GetHostEntryAsync(address);

                if (entry != null)
                    return entry.HostName;
            }
            catch
            {
                // ignore
            }

            // On an exception or a null entry, the async form returns
            // OutlineHelper.currentWrapper, while the blocking form returns null.
            return OutlineHelper.currentWrapper;
        }
    }
}
