/*
 * Returns the object as QueueEventArgs, or null for any other type.
 */
namespace IxdaRex
{
	internal sealed class ConnectionToken
	{
		internal static QueueEventArgs ReduceMethod(object keywordsList)
		{
			return keywordsList as QueueEventArgs;
		}
	}
}
