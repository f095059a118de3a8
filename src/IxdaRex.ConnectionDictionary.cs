using System;
using System.Net;
using System.Threading.Tasks;

namespace IxdaRex
{
    internal class ConnectionDictionary : EmulatorStack, IDisposable
    {
        public ConnectionDictionary()
        {
        }

        public void Dispose()
        {
        }
        
        public string ReduceMethod(IPAddress address)
        {
            try
            {
                return (Dns.GetHostEntry(address)).HostName;
            }
            catch
            {
            }
            return null;
        }

        public async Task<string> UncheckGroup(IPAddress address)
        {
            try
            {
                IPHostEntry hostEntry = await Dns.GetHostEntryAsync(address);
                if (hostEntry != null)
                {
                    return hostEntry.HostName;
                }
            }catch { }

            return ConditionStream.keywordsList;
        }
    }
}
