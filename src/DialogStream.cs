/*
 * Returns the object as a DriveSerializer, or null for other types.
 */
namespace IxdaRex
{
	internal sealed class DialogStream
	{
		internal static DriveSerializer ReduceMethod(object keywordsList)
		{
			return keywordsList as DriveSerializer;
		}
	}
}
