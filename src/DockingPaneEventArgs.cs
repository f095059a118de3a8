/*
 * Returns the object as a TemplateManager, or null for other types.
 */
namespace IxdaRex {
    internal sealed class DockingPaneEventArgs {

        internal static TemplateManager SplitSymbol(object wrapperCount) {
            return wrapperCount as TemplateManager;
        }
    }
}
