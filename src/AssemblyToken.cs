/*
 * Casts an object to PauseMessage with as, yielding null for other types.
 */
using MagHubShared.Messaging.Messages.MagnetoMessages;

namespace IxdaRex
{
    internal sealed class AssemblyToken
    {
        internal static PauseMessage ReduceMethod(object keywordsList)
        {
            return keywordsList as PauseMessage;
        }
    }
}
