using System;
using System.Text;
using System.Windows.Controls;
using LiteHtmlSharp.Wpf;

namespace IxdaRex
{
    /// <summary>
    /// A scripted HTML page drawn into a scroll viewer (BuilderEventArgs), as the configuration window
    /// uses it: its files read through ResolveFile, its page wrapped in an element of RootClass, and the
    /// page's requests to the window (Actions) handed to its scripts under that name.
    /// </summary>
    public class HtmlRenderContext : BuilderEventArgs
    {
        private readonly FileLoader loader;

        public HtmlRenderContext(ScrollViewer scrollViewer, string masterCss, string name)
            : this(scrollViewer, masterCss, name, new FileLoader())
        {
        }

        private HtmlRenderContext(ScrollViewer scrollViewer, string masterCss, string name, FileLoader loader)
            : base(scrollViewer, masterCss, loader)
        {
            this.loader = loader;
            Name = name;
        }

        /// <summary>
        /// The name the page's scripts run under (their errors carry it).
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The class of the element the page is drawn in, which the master style sheet styles by.
        /// </summary>
        public string RootClass { get; set; }

        public int FontSize
        {
            get { return FindTemplate; }
            set { FindTemplate = value; }
        }

        public ScriptBindings.UiApi Actions { get; } = new ScriptBindings.UiApi();

        /// <summary>
        /// Reads a file the page names (a script's source, a style sheet, an image) as text.
        /// </summary>
        public Func<string, string> ResolveFile
        {
            get { return loader.Resolve; }
            set { loader.Resolve = value; }
        }

        /// <summary>
        /// Draws the page and runs its scripts, with Actions set in the script engine.
        /// </summary>
        public void Render(string html)
        {
            JSEngine.EngineName = Name;
            JSEngine.ReduceMethod(nameof(Actions), Actions);
            ReduceMethod(string.IsNullOrEmpty(RootClass) ? html : "<div class=\"" + RootClass + "\">" + html + "</div>");
        }

        private class FileLoader : IResourceLoader
        {
            public Func<string, string> Resolve;

            public byte[] GetResourceBytes(string resource)
            {
                string text = GetResourceString(resource);
                return text == null ? null : Encoding.UTF8.GetBytes(text);
            }

            public string GetResourceString(string resource)
            {
                return Resolve?.Invoke(resource);
            }
        }
    }
}
