/*
 * Casts an object to ConditionEventArgs, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class DatabaseList
	{
		internal static ConditionEventArgs ReduceMethod(object keywordsList)
		{
			return (ConditionEventArgs)keywordsList;
		}
	}
}
