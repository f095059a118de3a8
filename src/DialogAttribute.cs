/*
 * Casts an object to ServerToken, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class DialogAttribute
	{
		internal static ServerToken ReduceMethod(object keywordsList)
		{
			return (ServerToken)keywordsList;
		}
	}
}
