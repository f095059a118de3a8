using System;
using System.Collections.Generic;
using System.Linq;
using NGraphics;
using Seldevel.Settings;

namespace IxdaRex
{
    /// <summary>
    /// Draws a session's graphs onto an NGraphics canvas for the web image and alert e-mails: the
    /// time graph of one host (latency per column with its range, lost packets in red, the warning
    /// and critical levels) and the trace graph (one row per hop with its columns and loss).
    /// </summary>
    public class IxdaRexRenderer
    {
        const double RowHeight = 18;
        const double FontSize = 11;
        static readonly Color Background = new Color(1, 1, 1);
        static readonly Color Grid = new Color(0.85, 0.85, 0.85);
        static readonly Color Text = new Color(0.1, 0.1, 0.1);
        static readonly Color LatencyRange = new Color(0.6, 0.75, 0.95);
        static readonly Color Latency = new Color(0.1, 0.3, 0.8);
        static readonly Color Lost = new Color(0.85, 0.1, 0.1);
        static readonly Color Warn = new Color(0.95, 0.7, 0.1);
        static readonly Color Critical = new Color(0.85, 0.1, 0.1);

        readonly OptionsTable traceGraph;
        readonly Toolbar timeGraphs;
        readonly DisplaySettings settings;

        public IxdaRexRenderer(OptionsTable traceGraph, Toolbar timeGraphs, DisplaySettings settings)
        {
            this.traceGraph = traceGraph;
            this.timeGraphs = timeGraphs;
            this.settings = settings ?? DisplaySettings.GetDefaults();
        }

        /// <summary>
        /// The time graph of one host, one column per pixel of width.
        /// </summary>
        public void JoinSymbol(ClientCollection timeGraph, ICanvas canvas, Size size)
        {
            int width = Math.Max(1, (int)size.Width);
            if (timeGraph.PlotPointCount != width)
            {
                timeGraph.PlotPointCount = width;
            }
            timeGraph.QuoteLine(true);
            DriveLoader[] points = timeGraph.CheckActivator();

            canvas.DrawRectangle(new Rect(0, 0, size.Width, size.Height), new Pen(Grid), new SolidBrush(Background));

            // The two outer columns lie off-screen; they only lead lines in from the edges.
            var shown = points.Skip(1).Take(Math.Max(0, points.Length - 2)).ToArray();
            float top = settings.ScaleSampleTimesMS > 0 ? settings.ScaleSampleTimesMS : 0;
            if (top <= 0)
            {
                top = shown.Where(p => p.HasData).Select(p => p.LatencyMaximum).DefaultIfEmpty(0).Max() * 1.1f;
                top = Math.Max(top, Math.Max(10, settings.LatencyLevelCritical * 1.1f));
            }
            Func<double, double> y = ms => size.Height - Math.Min(ms, top) / top * size.Height;

            for (int i = 0; i < shown.Length; i++)
            {
                DriveLoader point = shown[i];
                if (point.HasLostPackets)
                {
                    canvas.DrawLine(new Point(i + 0.5, 0), new Point(i + 0.5, size.Height), new Pen(Lost));
                }
                if (point.HasData)
                {
                    canvas.DrawLine(new Point(i + 0.5, y(point.LatencyMinimum)), new Point(i + 0.5, y(point.LatencyMaximum)), new Pen(LatencyRange));
                }
            }

            var average = new List<Point>();
            for (int i = 0; i < shown.Length; i++)
            {
                if (shown[i].HasData)
                {
                    average.Add(new Point(i + 0.5, y(shown[i].AverageLatency)));
                }
                else
                {
                    DrawPolyline(canvas, average, new Pen(Latency, 1.5));
                    average.Clear();
                }
            }
            DrawPolyline(canvas, average, new Pen(Latency, 1.5));

            DrawLevel(canvas, size, y(settings.LatencyLevelWarn), settings.LatencyLevelWarn, top, Warn);
            DrawLevel(canvas, size, y(settings.LatencyLevelCritical), settings.LatencyLevelCritical, top, Critical);
            canvas.DrawText(string.Format("{0:0} ms", top), new Rect(2, 1, size.Width - 4, FontSize + 4), new Font("Sans", FontSize), TextAlignment.Left, null, new SolidBrush(Text));
            canvas.DrawText(timeGraph.Host?.PreferredName ?? "", new Rect(2, 1, size.Width - 4, FontSize + 4), new Font("Sans", FontSize), TextAlignment.Right, null, new SolidBrush(Text));
        }

        /// <summary>
        /// The height the trace graph needs: a header and one row per hop.
        /// </summary>
        public double BatchBuildDirectory()
        {
            return (traceGraph.IncreaseActivity().Count + 1) * RowHeight + 2;
        }

        /// <summary>
        /// The trace graph: one row per hop with the visible columns' values, and a bar for its
        /// packet loss.
        /// </summary>
        public void QuoteMenu(ICanvas canvas, Size size, ActivityStack columns, object unused)
        {
            var rows = traceGraph.IncreaseActivity();
            var visible = (columns ?? traceGraph.ColDefs).Where(column => column.Visible).ToList();
            var font = new Font("Sans", FontSize);
            var brush = new SolidBrush(Text);

            canvas.DrawRectangle(new Rect(0, 0, size.Width, size.Height), new Pen(Grid), new SolidBrush(Background));
            double total = Math.Max(1, visible.Sum(column => column.UpdateMemory));
            double scale = size.Width / total;

            double x = 0;
            foreach (MethodStack column in visible)
            {
                canvas.DrawText(column.Caption ?? column.Name, new Rect(x + 2, 2, column.UpdateMemory * scale - 4, RowHeight), font, TextAlignment.Left, null, brush);
                x += column.UpdateMemory * scale;
            }

            double rowTop = RowHeight;
            foreach (ProjectSet row in rows)
            {
                canvas.DrawLine(new Point(0, rowTop), new Point(size.Width, rowTop), new Pen(Grid));
                if (row.PacketLoss > 0)
                {
                    canvas.DrawRectangle(new Rect(0, rowTop + 1, Math.Min(1, row.PacketLoss / 100.0) * size.Width, RowHeight - 2), null, new SolidBrush(new Color(1, 0.8, 0.8)));
                }
                x = 0;
                foreach (MethodStack column in visible)
                {
                    canvas.DrawText(Convert.ToString(column.UncheckGroup(row)), new Rect(x + 2, rowTop + 2, column.UpdateMemory * scale - 4, RowHeight), font, TextAlignment.Left, null, brush);
                    x += column.UpdateMemory * scale;
                }
                rowTop += RowHeight;
            }
        }

        /// <summary>
        /// The trace graph above the time graph on one canvas, which createCanvas makes for the
        /// combined size.
        /// </summary>
        public IImageCanvas ExtractAssembly(double width, double height, ActivityStack columns, object unused, Func<double, double, IImageCanvas> createCanvas)
        {
            double traceHeight = BatchBuildDirectory();
            IImageCanvas canvas = createCanvas(width, traceHeight + height);
            QuoteMenu(canvas, new Size(width, traceHeight), columns, unused);

            // The time graph is the one the caller opened on the collection (AllocateClient).
            ClientCollection timeGraph = timeGraphs?.GetView();
            if (timeGraph != null)
            {
                canvas.SaveState();
                canvas.Translate(0, traceHeight);
                JoinSymbol(timeGraph, canvas, new Size(width, height));
                canvas.RestoreState();
            }
            return canvas;
        }

        static void DrawPolyline(ICanvas canvas, List<Point> points, Pen pen)
        {
            if (points.Count == 1)
            {
                canvas.DrawLine(points[0], new Point(points[0].X + 1, points[0].Y), pen);
            }
            else if (points.Count > 1)
            {
                canvas.DrawPath(points, pen);
            }
        }

        static void DrawLevel(ICanvas canvas, Size size, double y, int level, float top, Color color)
        {
            if (level > 0 && level < top)
            {
                canvas.DrawLine(new Point(0, y), new Point(size.Width, y), new Pen(color));
            }
        }
    }
}
