/*
 * Returns a HostMessageData array's element count as nuint; a null array throws.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class ActionEventArgs
    {
        internal static nuint ReduceMethod(HostMessageData[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
