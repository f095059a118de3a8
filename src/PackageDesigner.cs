using System;
using System.IO;
using System.Threading.Tasks;

namespace IxdaRex
{
    /// <summary>
    /// Image export contract: an address, an async copy that yields a FileInfo, and two events.
    /// </summary>
    public interface PackageDesigner
    {
        Uri ClearTextFile
        {
            get;
        }

        /// <summary>
        /// Async; the returned task yields the written file as a FileInfo.
        /// </summary>
        Task<FileInfo> CopyPciture(string value);
        event ActivatorEventArgs PrintBitmap;

        event ClientService IncreaseTextFile;
    }
}
