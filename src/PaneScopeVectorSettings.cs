/*
 * Keeps one assembly-wide static SentinelInfoWithSessionCounts reference, which stays null until
 * code assigns it.
 */
namespace IxdaRex {
    using Seldevel.Controller;


    internal sealed class PaneScopeVectorSettings {
        
        internal static SentinelInfoWithSessionCounts wrapperCount;
    }
}
