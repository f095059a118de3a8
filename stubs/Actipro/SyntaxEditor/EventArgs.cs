// Stand-in for the event arguments of ActiproSoftware.Windows.Controls.SyntaxEditor (Actipro SyntaxEditor, served by
// no registry).
using System;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    public class EditorViewSelectionEventArgs : EventArgs
    {
        public EditorViewSelectionEventArgs(IEditorView view)
        {
            View = view;
        }

        public IEditorView View { get; }
    }

    public class EditorSnapshotChangedEventArgs : EventArgs
    {
        public EditorSnapshotChangedEventArgs(string typedText)
        {
            TypedText = typedText;
        }

        public string TypedText { get; }
    }

    public class SyntaxLanguageChangedEventArgs : EventArgs
    {
        public SyntaxLanguageChangedEventArgs(ISyntaxLanguage oldLanguage, ISyntaxLanguage newLanguage)
        {
            OldLanguage = oldLanguage;
            NewLanguage = newLanguage;
        }

        public ISyntaxLanguage OldLanguage { get; }

        public ISyntaxLanguage NewLanguage { get; }
    }
}
