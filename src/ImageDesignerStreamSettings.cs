/*
 * Casts an object to EditorSearchView, throwing InvalidCastException when it is another type.
 */
using ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives;

namespace IxdaRex
{
    internal sealed class ImageDesignerStreamSettings
    {
        internal static EditorSearchView ClearTextFile(object currentWrapper) => (EditorSearchView)currentWrapper;
    }
}
