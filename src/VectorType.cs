/*
 * Keeps one assembly-wide static CommandSet reference, which stays null until code assigns it.
 */
namespace IxdaRex {


    internal sealed class VectorType {
        
        internal static CommandSet wrapperCount;
    }
}
