// Stand-in for LiteHtmlSharp.Wpf.LiteHtmlPanel (the LiteHtmlSharp library is served by no registry): the panel that
// shows a container's document in a ScrollViewer. It hosts the child controls the program adds to the page; it draws
// no HTML.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace LiteHtmlSharp.Wpf
{
    public class LiteHtmlPanel : IDisposable
    {
        readonly ScrollViewer viewer;
        readonly Canvas canvas = new Canvas();

        public LiteHtmlPanel(ScrollViewer viewer, string masterCss, IResourceLoader loader, bool followLinks)
            : this(viewer, new WpfContainer(masterCss, loader), followLinks)
        {
        }

        public LiteHtmlPanel(ScrollViewer viewer, WpfContainer container, bool followLinks)
        {
            this.viewer = viewer;
            Container = container;
            Inputs = new InputList();
            container.AnchorClicked += url => LinkClicked?.Invoke(url);
            viewer.Content = canvas;
        }

        public WpfContainer Container { get; private set; }

        public InputList Inputs { get; private set; }

        public Dispatcher Dispatcher
        {
            get { return viewer.Dispatcher; }
        }

        public event Action<string> LinkClicked;

        public void SetViewport(bool resize)
        {
        }

        public void AddChildControl(FrameworkElement control)
        {
            canvas.Children.Add(control);
        }

        public void RemoveChildControl(FrameworkElement control)
        {
            canvas.Children.Remove(control);
        }

        public void Dispose()
        {
            canvas.Children.Clear();
            if (viewer.Content == canvas)
            {
                viewer.Content = null;
            }
        }
    }
}
