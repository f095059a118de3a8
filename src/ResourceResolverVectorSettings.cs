/*
 * Keeps one assembly-wide static ToolboxInfo reference, which stays null until code assigns it.
 */
namespace IxdaRex {
    using IxdaRex.WPF;


    internal sealed class ResourceResolverVectorSettings {
        
        internal static ToolboxInfo wrapperCount;
    }
}
