/*
 * Keeps one assembly-wide static SyntaxEditor control reference, which stays null until code
 * assigns it.
 */
namespace IxdaRex {
    using ActiproSoftware.Windows.Controls.SyntaxEditor;


    internal sealed class VectorVectorSettings {
        
        internal static SyntaxEditor wrapperCount;
    }
}
