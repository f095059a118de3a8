using MacAddressVendorLookup;
using System.Runtime.CompilerServices;

namespace IxdaRex
{
    sealed class AddinOptionsVectorSettings
    {
        /// <summary>
        /// Resets the AddressMatcher awaiter held by the caller to its default value.
        /// </summary>
        internal static void SplitSymbol(ref TaskAwaiter<AddressMatcher> SplitSymbolAwaiter)
        {
            SplitSymbolAwaiter = new TaskAwaiter<AddressMatcher>();
        }
    }
}
