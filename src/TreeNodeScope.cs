/*
 * Keeps one assembly-wide static HostMaskAlertBinding reference, which stays null until code
 * assigns it.
 */
namespace IxdaRex {
    using Seldevel.Alerts;


    internal sealed class TreeNodeScope {
        
        internal static HostMaskAlertBinding wrapperCount;
    }
}
