/*
 * Casts an object to Actipro's SyntaxEditor EditorSearchView primitive; other types throw
 * InvalidCastException, null stays null.
 */
namespace IxdaRex {
    internal sealed class ImageSettingsVectorSettings {

        internal static ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives.EditorSearchView SplitSymbol(object wrapperCount) {
            return (ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives.EditorSearchView)wrapperCount;
        }
    }
}
