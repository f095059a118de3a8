/*
 * Casts an object to ClientLoader, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class ConfigScope
	{
		internal static ClientLoader ReduceMethod(object keywordsList)
		{
			return (ClientLoader)keywordsList;
		}
	}
}
