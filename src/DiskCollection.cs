/*
 * Allocates a char array of the given length, filled with '\0'.
 */
namespace IxdaRex
{
	internal sealed class DiskCollection
	{
		internal static char[] ReduceMethod(int keywordsList)
		{
			return new char[keywordsList];
		}
	}
}
