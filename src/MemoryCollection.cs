/*
 * Views an object as an ISquad, giving null for other types.
 */
namespace IxdaRex
{
    sealed class MemoryCollection
    {
        internal static Seldevel.Persistence.ISquad ReduceMethod (object keywordsList)
        {
            return keywordsList as Seldevel.Persistence.ISquad;
        }
    }
}
