/*
 * Returns the object as a RemoteError, or null when it is another type.
 */
namespace IxdaRex
{
	internal sealed class ConditionService
	{
		internal static global::Remoting.RemoteError ReduceMethod(object keywordsList)
		{
			return keywordsList as global::Remoting.RemoteError;
		}
	}
}
