/*
 * Keeps one assembly-wide static EditorAttribute reference, which stays null until code assigns
 * it.
 */
namespace IxdaRex {


    internal sealed class SolutionResolver {
        
        internal static EditorAttribute wrapperCount;
    }
}
