/*
 * Casts an object to SampleSetMessageData with as, giving null for any other type.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex
{
    internal sealed class Form
    {
        internal static SampleSetMessageData ClearTextFile(object currentWrapper) => currentWrapper as SampleSetMessageData;
    }
}
