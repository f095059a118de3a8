/*
 * Keeps one assembly-wide static FormDictionary reference, which stays null until code assigns it.
 */
namespace IxdaRex {


    internal sealed class QueueSiteVectorSettings {
        
        internal static FormDictionary wrapperCount;
    }
}
