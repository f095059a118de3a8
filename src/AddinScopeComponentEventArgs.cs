/*
 * Holds one shared array of DataGridDeviceRow entries in a static field.
 */
using ConnectionDesigner;

namespace IxdaRex
{
    internal sealed class AddinScopeComponentEventArgs
    {
        internal static DataGridDeviceRow[] nameID;
    }
}
