/*
 * A 580 by 650 tool window that renders HTML: the SymbolEditor engine gets CreateContainer as a
 * factory, which wraps the scroll viewer with this window as resource loader.
 */
using System.Windows;
using LiteHtmlSharp.Wpf;

namespace IxdaRex
{
    public partial class  QueueScope : Window, IResourceLoader
    {
        private SymbolEditor htmlEngine;
        private BuilderEventArgs htmlContainer;

        public QueueScope()
        {
            InitializeComponent();
            WindowStyle = WindowStyle.ToolWindow;
            Width = 580;
            Height = 650;
            Background = ToolbarFactory.ColorBrush(SymbolEditor.aah);

            htmlEngine = new SymbolEditor();
            htmlEngine.ReduceMethod(CreateContainer);
        }

        /// <summary>
        /// Returns null for every name, so this loader supplies no resource bytes or strings.
        /// </summary>
        public byte[] GetResourceBytes(string resource)
        {
            return null;
        }

        public string GetResourceString(string resource)
        {
            return null;
        }

        private WindowSerializer CreateContainer(string content)
        {
            // The container is kept in a field so it stays reachable after its CleanGroup is
            // handed back to the engine.
            htmlContainer = new BuilderEventArgs(htmlScrollViewer, content, this);
            return htmlContainer.CleanGroup;
        }
    }
}
