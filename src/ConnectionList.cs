/*
 * Returns the object as a StartMessage, or null if it is another type.
 */
using MagHubShared.Messaging.Messages.MagnetoMessages;

namespace IxdaRex
{
	internal sealed class ConnectionList
	{
		internal static StartMessage ReduceMethod(object keywordsList)
		{
			return keywordsList as StartMessage;
		}
	}
}
