/*
 * Casts an object to PartitionTable, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class AddinCollectionDeviceStream
    {
        internal static PartitionTable ReduceMethod(object keywordsList)
        {
            return (PartitionTable)keywordsList;
        }
    }
}
