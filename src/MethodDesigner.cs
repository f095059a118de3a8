/*
 * Returns the object as a SharpPcap WinPcapDevice, or null otherwise.
 */
using SharpPcap.WinPcap;

namespace IxdaRex {
    internal sealed class MethodDesigner {

        internal static WinPcapDevice SplitSymbol(object wrapperCount) {
            return wrapperCount as WinPcapDevice;
        }
    }
}
