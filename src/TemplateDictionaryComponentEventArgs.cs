/*
 * Resets the caller's awaiter for an AddressMatcher task to its default value, which drops the
 * task reference it held.
 */
using System.Runtime.CompilerServices;
using MacAddressVendorLookup;

namespace IxdaRex
{
    internal sealed class TemplateDictionaryComponentEventArgs
    {
        internal static void PublishIcon(ref TaskAwaiter<AddressMatcher> nameID)
        {
            nameID = new TaskAwaiter<AddressMatcher>();
        }
    }
}
