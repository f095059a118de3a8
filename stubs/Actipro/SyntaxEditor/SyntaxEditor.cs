// Stand-in for ActiproSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor (Actipro SyntaxEditor, served by no
// registry): a code editor control. It keeps the document text, the caret and the view, and raises the editor events
// the program handles; it has no template, so it shows nothing.
using System;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    public class SyntaxEditor : Control
    {
        public SyntaxEditor()
        {
            Document = new EditorDocument();
            Document.IsModifiedChanged += (s, e) => DocumentIsModifiedChanged?.Invoke(this, new RoutedEventArgs());
            Caret = new EditorCaret(this);
            ActiveView = new EditorView(this);
        }

        public EditorDocument Document { get; }

        public EditorCaret Caret { get; }

        public IEditorView ActiveView { get; }

        public string Text
        {
            get { return Document.CurrentSnapshot.Text; }
            set
            {
                Document.SetText(value);
                DocumentTextChanged?.Invoke(this, new EditorSnapshotChangedEventArgs(value));
            }
        }

        public event RoutedEventHandler DocumentIsModifiedChanged;

        public event EventHandler<EditorViewSelectionEventArgs> ViewSelectionChanged;

        public event EventHandler<EditorSnapshotChangedEventArgs> DocumentTextChanged;

        internal void OnCaretMoved()
        {
            ViewSelectionChanged?.Invoke(this, new EditorViewSelectionEventArgs(ActiveView));
        }
    }

    public class EditorCaret
    {
        readonly SyntaxEditor editor;
        TextPosition position;

        internal EditorCaret(SyntaxEditor editor)
        {
            this.editor = editor;
        }

        public TextPosition Position
        {
            get { return position; }
            set
            {
                position = value;
                editor.OnCaretMoved();
            }
        }

        public int Offset
        {
            get { return editor.Document.CurrentSnapshot.PositionToOffset(position); }
        }
    }

    public interface IEditorView
    {
        SyntaxEditor SyntaxEditor { get; }

        ITextSnapshot CurrentSnapshot { get; }

        ITextSnapshotReader GetReader();

        int PositionToOffset(TextPosition position);
    }

    public class EditorView : IEditorView
    {
        public EditorView(SyntaxEditor editor)
        {
            SyntaxEditor = editor;
        }

        public SyntaxEditor SyntaxEditor { get; }

        public ITextSnapshot CurrentSnapshot
        {
            get { return SyntaxEditor.Document.CurrentSnapshot; }
        }

        public ITextSnapshotReader GetReader()
        {
            return CurrentSnapshot.GetReader(SyntaxEditor.Caret.Offset);
        }

        public int PositionToOffset(TextPosition position)
        {
            return CurrentSnapshot.PositionToOffset(position);
        }
    }
}
