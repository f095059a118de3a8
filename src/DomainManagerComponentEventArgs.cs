/*
 * Allocates an ExceptionBundleMessageData array of the given length, every element starting at its
 * default.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class DomainManagerComponentEventArgs
    {
        internal static ExceptionBundleMessageData[] PublishIcon(int length)
        {
            return new ExceptionBundleMessageData[length];
        }
    }
}
