/*
 * Keeps one assembly-wide static ILicense reference, which stays null until code assigns it.
 */
namespace IxdaRex {
    using Seldevel.Licensing;


    internal sealed class TreeNodeTypeVectorSettings {
        
        internal static ILicense wrapperCount;
    }
}
