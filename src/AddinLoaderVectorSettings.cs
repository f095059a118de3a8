using System.IO;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class AddinLoaderVectorSettings
    {
        /// <summary>
        /// Resets the FileInfo awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<FileInfo> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = new TaskAwaiter<FileInfo>();
        }
    }

}
