/*
 * Casts an object to CloseMessage with as, yielding null for other types.
 */
using MagHubShared.Messaging.Messages.MagnetoMessages;

namespace IxdaRex
{
    internal sealed class CommandDictionary
    {
        internal static CloseMessage ReduceMethod(object keywordsList)
        {
            return keywordsList as CloseMessage;
        }
    }
}
