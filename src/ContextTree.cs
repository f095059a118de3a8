/*
 * Returns true when two strings differ by ordinal value; null and empty count as different.
 */
namespace IxdaRex
{
	internal sealed class ContextTree
	{
		internal static bool ReduceMethod(string keywordsList, string pathHandle)
		{
			return keywordsList != pathHandle;
		}
	}
}
