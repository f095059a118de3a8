/*
 * Allocates an ExceptionBundleMessageData array of the given length; zero gives an empty array and
 * a negative length throws OverflowException.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class ComponentTokenPackageStack
    {
        internal static ExceptionBundleMessageData[] HideFile(int queryPosition) => new ExceptionBundleMessageData[queryPosition];
    }
}
