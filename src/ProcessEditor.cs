/*
 * Converts an object to an ExceptionBundleMessageData array with as, so anything that is not such
 * an array gives null rather than throwing.
 */
namespace IxdaRex
{
    internal sealed class ProcessEditor
    {
        internal static MagHubShared.Messaging.Messages.SentinelMessages.ExceptionBundleMessageData[] ReduceMethod(object keywordsList)
        {
            return keywordsList as MagHubShared.Messaging.Messages.SentinelMessages.ExceptionBundleMessageData[];
        }
    }
}
