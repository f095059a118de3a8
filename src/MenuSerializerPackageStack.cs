/*
 * Resets the caller's AddressMatcher task awaiter, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;
using MacAddressVendorLookup;

namespace IxdaRex
{
    internal sealed class MenuSerializerPackageStack
    {
        internal static void HideFile(ref TaskAwaiter<AddressMatcher> queryPosition) => queryPosition = default;
    }
}
