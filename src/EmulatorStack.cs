using System;
using System.Net;
using System.Threading.Tasks;

namespace IxdaRex
{
    /// <summary>
    /// Resolves the host name of an address (reverse lookup); null or empty when there is none.
    /// </summary>
    public interface EmulatorStack : IDisposable
    {
        string ReduceMethod(IPAddress address);

        Task<string> UncheckGroup(IPAddress address);
    }
}
