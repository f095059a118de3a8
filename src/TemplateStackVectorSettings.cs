/*
 * Keeps one assembly-wide static EditorService reference, which stays null until code assigns it.
 */
namespace IxdaRex {


    internal sealed class TemplateStackVectorSettings {
        
        internal static EditorService wrapperCount;
    }
}
