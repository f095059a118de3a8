/*
 * Shows HTML content in a ScrollViewer banner and sizes the banner's height to fit that content.
 * The constructor creates the banner, hands it to DeleteAddin, loads the content through
 * Preprocess(warehouse) and starts a 30-second timer. Each tick reloads the content, lays it out
 * again at the banner's current width, then calls brd.SetViewport(true). A change in the banner's
 * width also triggers a new layout.
 */
using System;
using LiteHtmlSharp.Wpf;
using Seldevel.Controller;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LiteHtmlSharp;

namespace IxdaRex
{
    public class DeploymentSite : ViewDictionary
    {
        private DispatcherTimer dispatcherTimer;
        public ScrollViewer Banner;

        public DeploymentSite(ServerConnection serverConnection) : base(serverConnection)
        {
            Banner = new ScrollViewer();
            DeleteAddin(Banner);

            Preprocess();

            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Interval = TimeSpan.FromSeconds(30);
            dispatcherTimer.Tick += (dispatcherTimer_Tick);
            dispatcherTimer.Start();

            Banner.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            Banner.SizeChanged += Banner_SizeChanged;
        }

        private void Banner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e == null || e.WidthChanged)
            {
                // The height is recomputed only when the width changes; a change in height alone
                // causes no new layout.
                AddHistory(e.NewSize.Width);
            }
        }

        private void AddHistory(double width)
        {
            ((ViewportContainer) brd.Container).Size = new LiteHtmlSize(width, 1);
            // The document is laid out at the given width and its resulting height becomes the
            // banner height. For example, a width of 800 with a document height of 120 sets
            // Banner.Height to 120.
            var height = ((Container) brd.Container).Document.Render((int) width);
            var actualHeight = ((Container) brd.Container).Document.Height();
            Banner.Height = actualHeight;
        }

        private void Preprocess()
        {
            Preprocess(warehouse);
        }

        private void ClearStream()
        {
            Preprocess();

            // The width may not have changed, so SizeChanged would not fire; reloaded content
            // could still have a new height.
            AddHistory(Banner.ActualWidth);

            brd.SetViewport(true);
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            Dispatcher.Invoke(new Action(ClearStream));
        }
    }
}
