/*
 * Casts an object to PcitureToken, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class RegistryTable
    {
        internal static PcitureToken ReduceMethod(object keywordsList)
        {
            return (PcitureToken)keywordsList;
        }
    }
}
