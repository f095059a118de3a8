// Stand-in for LiteHtmlSharp.Container (the LiteHtmlSharp library is served by no registry). It keeps the HTML
// handed to Render and the element boxes the document reports; it lays out and draws nothing.
using System;

namespace LiteHtmlSharp
{
    public delegate bool ShouldCreateElementDelegate(string tag);

    public delegate int CreateElementDelegate(string tag, string attributes, ElementInfo elementInfo);

    public class Container
    {
        public Container()
        {
            Document = new Document();
        }

        public Document Document { get; private set; }

        public string DefaultFontName { get; set; }

        public int DefaultFontSize { get; set; }

        public ShouldCreateElementDelegate ShouldCreateElementCallback { get; set; }

        public CreateElementDelegate CreateElementCallback { get; set; }

        public event Action<string> AnchorClicked;

        public void Render(string html)
        {
            Document.Html = html;
        }

        protected void RaiseAnchorClicked(string url)
        {
            AnchorClicked?.Invoke(url);
        }
    }
}
