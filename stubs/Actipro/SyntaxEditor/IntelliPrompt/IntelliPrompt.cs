// Stand-in for ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt (Actipro SyntaxEditor, served by no
// registry): completion lists and quick-info tips. A session keeps its items or content and the view it was opened
// in; no popup is shown.
using System;
using System.Collections.Generic;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt
{
    [Flags]
    public enum CompletionMatchOptions
    {
        None = 0,
        IsCaseInsensitive = 1,
        TargetsDisplayText = 2
    }

    public enum CommonImage
    {
        EventPublic,
        FieldPublic,
        MethodPublic,
        PropertyPublic
    }

    public interface IImageSourceProvider
    {
    }

    public interface IContentProvider
    {
        object GetContent();
    }
}

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
    public class CommonImageSourceProvider : IImageSourceProvider
    {
        public CommonImageSourceProvider(CommonImage image)
        {
            Image = image;
        }

        public CommonImage Image { get; }
    }

    public class DirectContentProvider : IContentProvider
    {
        readonly object content;

        public DirectContentProvider(object content)
        {
            this.content = content;
        }

        public object GetContent()
        {
            return content;
        }
    }

    public class HtmlContentProvider : IContentProvider
    {
        readonly string html;

        public HtmlContentProvider(string html)
        {
            this.html = html;
        }

        public object GetContent()
        {
            return html;
        }
    }

    public class CompletionItem
    {
        public CompletionItem(string text, IImageSourceProvider imageSourceProvider, IContentProvider descriptionProvider)
        {
            Text = text;
            ImageSourceProvider = imageSourceProvider;
            DescriptionProvider = descriptionProvider;
        }

        public string Text { get; }

        public IImageSourceProvider ImageSourceProvider { get; }

        public IContentProvider DescriptionProvider { get; }
    }

    public abstract class IntelliPromptSessionBase
    {
        public IEditorView View { get; private set; }

        public bool IsOpen { get; private set; }

        protected void OpenIn(IEditorView view)
        {
            View = view;
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }
    }

    public class CompletionSession : IntelliPromptSessionBase
    {
        public CompletionSession()
        {
            Items = new List<CompletionItem>();
        }

        public bool CanCommitWithoutPopup { get; set; }

        public bool CanFilterUnmatchedItems { get; set; }

        public CompletionMatchOptions MatchOptions { get; set; }

        public IList<CompletionItem> Items { get; }

        public void Open(IEditorView view)
        {
            OpenIn(view);
        }
    }

    public class QuickInfoSession : IntelliPromptSessionBase
    {
        public object Context { get; set; }

        public object Content { get; set; }

        public TextRange SnapshotRange { get; private set; }

        public void Open(IEditorView view, TextRange range)
        {
            SnapshotRange = range;
            OpenIn(view);
        }
    }

    public abstract class QuickInfoProviderBase
    {
        protected abstract IEnumerable<Type> ContextTypes { get; }

        public abstract object GetContext(IEditorView view, int offset);

        protected abstract bool RequestSession(IEditorView view, object context);

        public bool RequestSessionAt(IEditorView view, int offset)
        {
            var context = GetContext(view, offset);
            return context != null && RequestSession(view, context);
        }
    }

    public class DisplayItemClassificationTypeProvider
    {
        public void RegisterAll()
        {
            foreach (var key in new[] { "DisplayItemKeyword", "DisplayItemType", "DisplayItemIdentifier", "DisplayItemString" })
            {
                if (Highlighting.AmbientHighlightingStyleRegistry.Instance[key] == null)
                {
                    Highlighting.AmbientHighlightingStyleRegistry.Instance.Register(new ClassificationType(key, key), null);
                }
            }
        }
    }
}
