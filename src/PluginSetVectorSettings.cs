/*
 * Keeps one assembly-wide static ExceptionBundle reference, which stays null until code assigns
 * it.
 */
namespace IxdaRex {
    using Seldevel.ExceptionManagement;


    internal sealed class PluginSetVectorSettings {
        
        internal static ExceptionBundle wrapperCount;
    }
}
