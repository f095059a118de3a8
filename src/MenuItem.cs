/*
 * Clears a caller's nullable long to null through the ref parameter.
 */
namespace IxdaRex
{
    sealed class MenuItem
    {
        internal static void ReduceMethod (ref long? keywordsList)
        {
            keywordsList = default(long?);
        }
    }
}
