using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// The time graph of one hop in a trace or summary document: one column per pixel of the hop's
    /// graph view model (GraphVM), with the latency range, the average line, lost-packet marks and
    /// the warning and critical levels. BitmapCollection holds one per hop; it is its own canvas,
    /// with the popup that shows the latency under the mouse.
    /// </summary>
    public class ReferenceProvider : Canvas
    {
        private readonly BitmapCollection owner;
        private readonly PathContext graphTemporals;
        private readonly DisplaySettings displaySettings;
        private readonly ScrollViewer container;
        private readonly TextBlock popupText = new TextBlock { Background = Brushes.LightYellow, Padding = new Thickness(3, 1, 3, 1) };

        public ClientCollection GraphVM { get; private set; }

        public ReferenceProvider GraphCanvas => this;

        /// <summary>
        /// The popup with the latency under the mouse; BitmapCollection closes it on the graphs of
        /// other traces.
        /// </summary>
        public Popup ReduceMethod { get; private set; }

        /// <summary>
        /// Raised with the trace's collector ID while the mouse moves over this graph.
        /// </summary>
        public event Action<string> TimegraphMousedOverEvent;

        public ReferenceProvider(BitmapCollection owner, ClientCollection graphVM, PathContext graphTemporals, DisplaySettings displaySettings, ScrollViewer container)
        {
            this.owner = owner;
            this.graphTemporals = graphTemporals;
            this.displaySettings = displaySettings;
            this.container = container;
            GraphVM = graphVM;
            Height = owner.tgHeight;
            ClipToBounds = true;
            Background = Brushes.White;
            ReduceMethod = new Popup { PlacementTarget = this, Placement = PlacementMode.Mouse, Child = popupText, AllowsTransparency = true };

            // The view model loads its columns on its own refresh thread and names the host when
            // they are in; a highlight change comes from the hop grid's selection.
            GraphVM.LoadPackage += hostID => Dispatcher.ClearTextFile(InvalidateVisual);
            GraphVM.OrderIcon += vm => Dispatcher.ClearTextFile(InvalidateVisual);
            GraphVM.DetachCommand();

            SizeChanged += (s, e) => JoinSymbol();
            MouseMove += OnMouseMove;
            MouseLeave += (s, e) => ReduceMethod.IsOpen = false;
        }

        /// <summary>
        /// Sizes the view model to one column per pixel and asks it for a fresh load.
        /// </summary>
        public void JoinSymbol()
        {
            int width = (int)ActualWidth;
            if (width > 0)
            {
                GraphVM.PlotPointCount = width;
            }
            GraphVM.OrderWindow();
            InvalidateVisual();
        }

        private float Top(DriveLoader[] shown)
        {
            float top = displaySettings.ScaleSampleTimesMS > 0 ? displaySettings.ScaleSampleTimesMS : 0;
            if (top <= 0)
            {
                top = shown.Where(p => p.HasData).Select(p => p.LatencyMaximum).DefaultIfEmpty(0).Max() * 1.1f;
                top = Math.Max(top, Math.Max(10, displaySettings.LatencyLevelCritical * 1.1f));
            }
            return top;
        }

        private DriveLoader[] Shown()
        {
            // The two outer columns lie off-screen; they only lead lines in from the edges.
            DriveLoader[] points = GraphVM.CheckActivator();
            return points.Skip(1).Take(Math.Max(0, points.Length - 2)).ToArray();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            double height = ActualHeight;
            if (GraphVM.IsHighlighted)
            {
                dc.DrawRectangle(Brushes.AliceBlue, null, new Rect(0, 0, ActualWidth, height));
            }
            DriveLoader[] shown = Shown();
            float top = Top(shown);
            Func<double, double> y = ms => height - Math.Min(ms, top) / top * height;

            Pen lost = new Pen(Brushes.Red, 1);
            Pen range = new Pen(Brushes.LightSteelBlue, 1);
            for (int i = 0; i < shown.Length; i++)
            {
                if (shown[i].HasLostPackets)
                {
                    dc.DrawLine(lost, new Point(i + 0.5, 0), new Point(i + 0.5, height));
                }
                if (shown[i].HasData)
                {
                    dc.DrawLine(range, new Point(i + 0.5, y(shown[i].LatencyMinimum)), new Point(i + 0.5, y(shown[i].LatencyMaximum)));
                }
            }

            Pen average = new Pen(Brushes.SteelBlue, 1.5);
            var line = new List<Point>();
            for (int i = 0; i <= shown.Length; i++)
            {
                if (i < shown.Length && shown[i].HasData)
                {
                    line.Add(new Point(i + 0.5, y(shown[i].AverageLatency)));
                    continue;
                }
                for (int j = 1; j < line.Count; j++)
                {
                    dc.DrawLine(average, line[j - 1], line[j]);
                }
                line.Clear();
            }

            Pen warn = new Pen(Brushes.Orange, 1) { DashStyle = DashStyles.Dash };
            Pen critical = new Pen(Brushes.Red, 1) { DashStyle = DashStyles.Dash };
            if (displaySettings.LatencyLevelWarn < top)
            {
                dc.DrawLine(warn, new Point(0, y(displaySettings.LatencyLevelWarn)), new Point(ActualWidth, y(displaySettings.LatencyLevelWarn)));
            }
            if (displaySettings.LatencyLevelCritical < top)
            {
                dc.DrawLine(critical, new Point(0, y(displaySettings.LatencyLevelCritical)), new Point(ActualWidth, y(displaySettings.LatencyLevelCritical)));
            }
            dc.DrawText(new FormattedText(string.Format("{0:0} ms", top), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 10, Brushes.Gray), new Point(2, 1));
            dc.DrawText(new FormattedText(GraphVM.MostUsefulName ?? "", CultureInfo.CurrentCulture, FlowDirection.RightToLeft, new Typeface("Segoe UI"), 10, Brushes.Gray), new Point(ActualWidth - 2, 1));
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            TimegraphMousedOverEvent?.Invoke(GraphVM.Collector.CollectorID);
            DriveLoader[] shown = Shown();
            int column = (int)e.GetPosition(this).X;
            if (column < 0 || column >= shown.Length || !shown[column].HasData)
            {
                ReduceMethod.IsOpen = false;
                return;
            }
            popupText.Text = string.Format("{0:0.0} ms", shown[column].AverageLatency);
            ReduceMethod.IsOpen = false;
            ReduceMethod.IsOpen = true;
        }
    }
}
