/*
 * Returns the runtime type handle of the SampleSetMessageData message type.
 */
namespace IxdaRex
{
    internal sealed class NetworkCollection
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(MagHubShared.Messaging.Messages.SentinelMessages.SampleSetMessageData).TypeHandle;
        }
    }
}
