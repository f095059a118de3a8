/*
 * Concatenates three strings in order, and a null part is treated as empty.
 */
namespace IxdaRex
{
	internal sealed class ConnectionConverter
	{
		internal static string ReduceMethod(string keywordsList, string pathHandle, string userData)
		{
			return keywordsList + pathHandle + userData;
		}
	}
}
