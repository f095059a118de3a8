using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace IxdaRex
{
    sealed class ClientCollectionVectorSettings
    {
        /// <summary>
        /// Resets the caller's awaiter for a nested Task of string to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<Task<string>> wrapperCount)
        {
            wrapperCount = new TaskAwaiter<Task<string>>();
        }
    }

}
