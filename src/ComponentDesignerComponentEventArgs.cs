/*
 * Holds one shared static MacVendorBinaryReader reference, null until it is assigned.
 */
namespace IxdaRex
{
    internal sealed class ComponentDesignerComponentEventArgs
    {
        internal static MacAddressVendorLookup.MacVendorBinaryReader nameID;
    }
}
