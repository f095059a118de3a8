/*
 * Keeps one assembly-wide static VectorSet reference, which stays null until code assigns it.
 */
namespace IxdaRex {


    internal sealed class SolutionCollectionVectorSettings {
        
        internal static VectorSet wrapperCount;
    }
}
