// Stand-in for ActiproSoftware.Windows.Controls.SyntaxEditor.EditorCommands (Actipro SyntaxEditor, served by no
// registry): the editor's routed commands that the program rebinds.
using System.Windows.Input;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    public static class EditorCommands
    {
        public static readonly RoutedCommand RequestIntelliPromptAutoComplete =
            new RoutedCommand("RequestIntelliPromptAutoComplete", typeof(EditorCommands),
                new InputGestureCollection { new KeyGesture(Key.Space, ModifierKeys.Control) });
    }
}
