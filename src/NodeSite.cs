/*
 * Casts an object to a WMI ManagementObject; other types throw InvalidCastException.
 */
using System.Management;

namespace IxdaRex {
    internal sealed class NodeSite {
        internal static ManagementObject SplitSymbol(object wrapperCount) {
            return (ManagementObject)wrapperCount;
        }
    }
}
