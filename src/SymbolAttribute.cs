/*
 * Sets the referenced nullable ushort to null, so afterwards HasValue is false.
 */
namespace IxdaRex
{
    internal sealed class SymbolAttribute
    {
        internal static void ReduceMethod(ref ushort? keywordsList)
        {
            keywordsList = default(ushort?);
        }
    }
}
