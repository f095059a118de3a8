/*
 * Casts an object to PcitureSerializer, throwing InvalidCastException for other types.
 */
namespace IxdaRex
{
    internal sealed class ConnectionManager
    {
        internal static PcitureSerializer ClearTextFile(object currentWrapper) => (PcitureSerializer)currentWrapper;
    }
}
