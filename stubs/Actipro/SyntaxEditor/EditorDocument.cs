// Stand-in for ActiproSoftware.Text.IEditorDocument and the SyntaxEditor's EditorDocument (Actipro SyntaxEditor,
// served by no registry): the editor's text with its language, edit settings, modified flag and indicators.
using System;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Indicators;

namespace ActiproSoftware.Text
{
    public interface IEditorDocument : ITextDocument
    {
        IndicatorManager IndicatorManager { get; }
    }
}

namespace ActiproSoftware.Windows.Controls.SyntaxEditor
{
    using ActiproSoftware.Text;

    public class EditorDocument : IEditorDocument
    {
        ISyntaxLanguage language;
        bool isModified;

        public EditorDocument()
        {
            CurrentSnapshot = new TextSnapshot(this, "");
            IndicatorManager = new IndicatorManager();
            TabSize = 4;
        }

        public ITextSnapshot CurrentSnapshot { get; private set; }

        public IndicatorManager IndicatorManager { get; }

        public int TabSize { get; set; }

        public bool AutoConvertTabsToSpaces { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsModified
        {
            get { return isModified; }
            set
            {
                if (isModified != value)
                {
                    isModified = value;
                    IsModifiedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public ISyntaxLanguage Language
        {
            get { return language; }
            set
            {
                var old = language;
                language = value;
                LanguageChanged?.Invoke(this, new SyntaxLanguageChangedEventArgs(old, value));
            }
        }

        public event EventHandler<SyntaxLanguageChangedEventArgs> LanguageChanged;

        internal event EventHandler IsModifiedChanged;

        internal void SetText(string text)
        {
            CurrentSnapshot = new TextSnapshot(this, text);
            IsModified = true;
        }
    }
}
