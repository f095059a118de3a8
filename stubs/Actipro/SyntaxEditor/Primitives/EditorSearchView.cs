// Stand-in for ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives.EditorSearchView (Actipro SyntaxEditor,
// served by no registry): the find/replace pane of a SyntaxEditor, here a control that keeps the editor it serves.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives
{
    public class EditorSearchView : Control
    {
        public SyntaxEditor SyntaxEditor { get; set; }
    }
}
