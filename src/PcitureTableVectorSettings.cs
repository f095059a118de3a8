/*
 * Keeps one assembly-wide static ResourceTree reference, which stays null until code assigns it.
 */
namespace IxdaRex {


    internal sealed class PcitureTableVectorSettings {
        
        internal static ResourceTree wrapperCount;
    }
}
