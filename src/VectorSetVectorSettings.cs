/*
 * Keeps one assembly-wide static SendEmail action reference, which stays null until code assigns
 * it.
 */
namespace IxdaRex {
    using Seldevel.Alerts.Actions;


    internal sealed class VectorSetVectorSettings {
        
        internal static SendEmail wrapperCount;
    }
}
