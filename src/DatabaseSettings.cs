/*
 * Casts an object to PartitionSet, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class DatabaseSettings
	{
		internal static PartitionSet ReduceMethod(object keywordsList)
		{
			return (PartitionSet)keywordsList;
		}
	}
}
