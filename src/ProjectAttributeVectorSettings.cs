/*
 * Keeps one assembly-wide static ProcessCollection reference, which stays null until code assigns
 * it.
 */
namespace IxdaRex {


    internal sealed class ProjectAttributeVectorSettings {
        
        internal static ProcessCollection wrapperCount;
    }
}
