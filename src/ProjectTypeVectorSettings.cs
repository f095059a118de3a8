/*
 * Keeps one assembly-wide static ActionQueue reference, which stays null until code assigns it.
 */
namespace IxdaRex {
    internal sealed class ProjectTypeVectorSettings {
        
        internal static ActionQueue wrapperCount;
    }
}
