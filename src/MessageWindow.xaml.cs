/*
 * Returns the runtime type handle of the HostMessageData message type.
 */
namespace IxdaRex
{
    internal sealed class PaneConverter
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(MagHubShared.Messaging.Messages.SentinelMessages.HostMessageData).TypeHandle;
        }
    }
}
