/*
 * Casts an object to MenuEventArgs, throwing InvalidCastException on incompatible types.
 */
namespace IxdaRex
{
	internal sealed class DeviceSite
	{
		internal static MenuEventArgs ReduceMethod(object keywordsList)
		{
			return (MenuEventArgs)keywordsList;
		}
	}
}
