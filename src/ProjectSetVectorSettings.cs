/*
 * Keeps one assembly-wide static HopRow reference, which stays null until code assigns it.
 */
namespace IxdaRex {
    using IxdaRex.WPF;


    internal sealed class ProjectSetVectorSettings {
        
        internal static HopRow wrapperCount;
    }
}
