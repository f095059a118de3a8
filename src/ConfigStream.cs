/*
 * Tests whether the first decimal is strictly less than the second; for example, 1.5 and 2 give
 * true.
 */
namespace IxdaRex
{
	internal sealed class ConfigStream
	{
		internal static bool ReduceMethod(decimal keywordsList, decimal pathHandle)
		{
			return keywordsList < pathHandle;
		}
	}
}
