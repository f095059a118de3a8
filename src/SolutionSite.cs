/*
 * Keeps one assembly-wide static ClientList reference, which stays null until code assigns it.
 */
namespace IxdaRex {
    using System.Windows.Controls;


    internal sealed class SolutionSite {
        
        internal static ClientList wrapperCount;
    }
}
