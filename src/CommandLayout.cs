/*
 * Hosts HTML content in a scroll viewer and keeps the viewer's height equal to the rendered
 * document's height. Width changes re-render the document at the new width. A 30-second timer
 * reapplies the content through HidePage and Refresh, then re-renders at the current width and
 * resets the panel's viewport.
 */
using LiteHtmlSharp.Resource;
using LiteHtmlSharp.Wpf;
using System;
using System.Windows;
using System.Windows.Controls;
using Seldevel.Controller;

namespace IxdaRex
{
    public class CommandLayout : MenuContext
    {
        public ScrollViewer _ScrollViewer;

        System.Windows.Threading.DispatcherTimer timer;
        public CommandLayout(ServerConnection server) : base(server)
        {
            _ScrollViewer = new ScrollViewer();

            var liteHtmlPanel = ClearOutline(_ScrollViewer);

            SetBackground();

            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(30);
            timer.Tick += (s, e) => { this.Dispatcher.Invoke(new Action(HidePage)); };
            timer.Start();

            // No vertical scroll bar is needed, because RefreshBanner sizes the viewer to the full
            // document height.
            _ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;

            _ScrollViewer.SizeChanged += Banner_SizeChanged;
        }

        private void Banner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if(e != null)
            {
                // Only width changes re-render. Setting Height in RefreshBanner raises SizeChanged
                // again, and returning here on a height-only change stops that loop.
                if (!e.WidthChanged)
                {
                    return;
                }
            }

            RefreshBanner(e.NewSize.Width);
        }

        private void RefreshBanner(double width)
        {
            (htmlPanel.Container as LiteHtmlSharp.ViewportContainer).Size = new LiteHtmlSharp.LiteHtmlSize(width, 1);

            // The width is truncated for rendering, so 640.7 renders at 640. The container height
            // of 1 is only a placeholder until the document's own height is read.
            var requiredSize = htmlPanel.Container.Document.Render((int)width);

            var height = htmlPanel.Container.Document.Height();

            _ScrollViewer.Height = height;            
        }

        private void SetBackground()
        {
            UncheckGroup("$ westfall-arc---webmarked");
        }

        private new  void Refresh()
        {
            SetBackground();

            RefreshBanner(_ScrollViewer.ActualWidth);
            htmlPanel.SetViewport(true);
        }

        private new void HidePage()
        {
            Refresh();
        }
    }
}
