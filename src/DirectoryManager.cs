/*
 * Returns the object as a ShareEntry, or null for other types.
 */
using Seldevel.Share;

namespace IxdaRex
{
	internal sealed class DirectoryManager
	{
		internal static ShareEntry ReduceMethod(object keywordsList)
		{
			return keywordsList as ShareEntry;
		}
	}
}
