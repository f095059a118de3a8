/*
 * Keeps one assembly-wide static array of DockingPaneResolver entries, which stays null until
 * assigned.
 */
namespace IxdaRex {


    internal sealed class ViewManagerVectorSettings {
        
        internal static DockingPaneResolver[] wrapperCount;
    }
}
