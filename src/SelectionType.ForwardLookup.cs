using System;
using System.Net;
using System.Threading.Tasks;

namespace IxdaRex
{
    /// <summary>
    /// Forward name lookup; disposable, so the owner must dispose it.
    /// </summary>
    public interface SelectionType : IDisposable
    {
        /// <summary>
        /// Returns every address found for the host name as an array.
        /// </summary>
        IPAddress[] ClearTextFile(String hostName);
    }
}
