/*
 * Returns the object as a PageInvoker, or null when the type differs.
 */
namespace IxdaRex
{
	internal sealed class ConfigService
	{
		internal static PageInvoker ReduceMethod(object keywordsList)
		{
			return keywordsList as PageInvoker;
		}
	}
}
