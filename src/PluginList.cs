/*
 * Keeps one assembly-wide static LayoutInfo reference, which stays null until code assigns it.
 */
namespace IxdaRex {
    using Seldevel.Settings;


    internal sealed class PluginList {
        
        internal static LayoutInfo wrapperCount;
    }
}
