/*
 * Allocates a ClientSentinelInfo array of the given length; a negative length throws
 * OverflowException.
 */
namespace IxdaRex {
    internal sealed class DatabaseEventArgsVectorSettings {

        internal static Seldevel.Controller.ClientSentinelInfo[] SplitSymbol(int wrapperCount) {
            return new Seldevel.Controller.ClientSentinelInfo[wrapperCount];
        }
    }
}
