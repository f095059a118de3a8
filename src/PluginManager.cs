using System;
using System.Net;
using System.Threading.Tasks;

namespace IxdaRex
{
    /// <summary>
    /// Name lookup from an address, in async and blocking forms; disposable, so the owner must
    /// dispose it.
    /// </summary>
    public interface PluginManager : IDisposable
    {
        /// <summary>
        /// Async reverse lookup for one address.
        /// </summary>
        Task<String> CopyPciture(IPAddress address);
        /// <summary>
        /// Blocking form of the same lookup; it holds the calling thread until done.
        /// </summary>
        String ClearTextFile(IPAddress address);

    }
}
