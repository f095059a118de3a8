/*
 * Converts an object to the magneto messages TraceIntervalMessage, imported under an alias, with
 * as, so any other message type gives null.
 */
using TraceIntervalMessage = MagHubShared.Messaging.Messages.MagnetoMessages.TraceIntervalMessage;

namespace IxdaRex
{
    internal sealed class SolutionLoader
    {
        internal static TraceIntervalMessage ReduceMethod(object keywordsList)
        {
            return keywordsList as TraceIntervalMessage;
        }
    }
}
