/*
 * Keeps one shared MacVendorBinaryReader value that every caller reads and writes.
 */
using MacAddressVendorLookup;

namespace IxdaRex;

internal sealed class BuilderDesignerStreamSettings
{
  internal static MacVendorBinaryReader currentWrapper;
}
