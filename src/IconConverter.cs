/*
 * Views an object as a PartitionTable, giving null for null or other types.
 */
using System.Windows;

namespace IxdaRex
{
    sealed class IconConverter
    {
        internal static PartitionTable ReduceMethod (object keywordsList)
        {
            return keywordsList as PartitionTable;
        }
    }
}
