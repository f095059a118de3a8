/*
 * Allocates a RouteMessageData array of the given length with default elements; a negative length
 * throws OverflowException.
 */
namespace IxdaRex {
    internal sealed class LineInvokerVectorSettings {

        internal static MagHubShared.Messaging.Messages.SentinelMessages.RouteMessageData[] SplitSymbol(int wrapperCount) {
            return new MagHubShared.Messaging.Messages.SentinelMessages.RouteMessageData[wrapperCount];
        }
    }
}
