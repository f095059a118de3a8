/*
 * Draws one row of a latency graph on a canvas. It paints a background, a packet-loss bar, a
 * min-to-max range, an average marker and a cross for the last latency. X positions are the
 * latency divided by bry (the route's maximum latency), scaled to the usable width. CopyPciture
 * binds a HopRow and its TraceGraphRow and asks for a redraw. Lines toward other rows aim at
 * points one or more row heights above or below, and ClipToBounds cuts them off at this canvas's
 * edge.
 */
using System.Linq;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    public class PartitionResolver : Canvas
    {
        public WPF.HopRow currentWrapper;
        public ProjectSet brv;

        private const int CenterY = 10;
        private const float MarkerRadius = 3.5f;
        private const int RightMargin = 4;

        public DockingPaneQueue brz;

        /// <summary>
        /// The row height is static, so it is shared by every instance and is also the step
        /// GetPoint uses to reach neighbouring rows.
        /// </summary>
        public static double bsa = 20d;
        private static Brush backgroundBrush;
        private static Brush bandBrush;
        private static Brush edgeBrush;
        static PartitionResolver()
        {
            // The palette these came from (ProjectService, a delegate's name here) is not in the
            // code: a light grey background, a light blue band and a grey edge.
            backgroundBrush = ToolbarFactory.ColorBrush(ToolboxStack.GenerateFile(245, 245, 245));
            bandBrush = ToolbarFactory.ColorBrush(ToolboxStack.GenerateFile(173, 216, 230, 160));
            edgeBrush = ToolbarFactory.ColorBrush(ToolboxStack.GenerateFile(112, 112, 117));
        }
        /// <summary>
        /// A value of -1 means no row is bound yet, and OnRender draws nothing.
        /// </summary>
        public float bry = -1;
        public PartitionResolver(DockingPaneQueue paneQueue)
        {
            brz = paneQueue;
            ClipToBounds = true;
            Height = bsa;
            Background = backgroundBrush;
            // The negative margins stretch the canvas 6 pixels past its cell on the left and 10 on
            // the right.
            Margin = new Thickness(-6, 0, -10, 0);
        }

        /// <summary>
        /// The usable width is 4 pixels short of ActualWidth, so a latency equal to bry lands just
        /// inside the right edge.
        /// </summary>
        public double ClearTextFile { get { return ActualWidth - RightMargin; } }

        public void CopyPciture(WPF.HopRow currentWrapper)
        {
            this.currentWrapper = currentWrapper;
            brv = this.currentWrapper.TraceGraphRow;
            bry = this.currentWrapper.TraceGraphRow.RouteMaxLatency;
            InvalidateVisual();
        }

        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            // This returns before base.OnRender, so not even the Background brush is painted until
            // a row is bound.
            if (bry < 0)
                return;

            base.OnRender(dc);

            // Later calls draw over earlier ones, so the last-latency cross always ends up on top.
            DrawBackground(dc);

            DrawPacketLoss(dc);
            DrawRange(dc);
            DrawAverage(dc);
            DrawLastLatency(dc);
        }

        void DrawBackground(DrawingContext dc)
        {
            dc.DrawRectangle(backgroundBrush, null, brz.cbx);
            dc.DrawRectangle(bandBrush, null, brz.cby);
            dc.DrawRectangle(edgeBrush, null, brz.userDataInitialized);
        }

        /// <summary>
        /// There are three cases. In summary mode, the marker gets vertical lines to the rows
        /// directly above and below. With good packets, lines run to FirstValue above and
        /// SecondValue below. With no good packets but both neighbours present, one straight line
        /// passes through this row between them.
        /// </summary>
        void DrawAverage(DrawingContext dc)
        {
            if (brz.ForSummary)
            {
                if (brv.Average >= 0)
                {
                    Pen avgPen = new Pen(Brushes.Red, 1.0);
                    avgPen.Freeze();
                    Point avgP = GetPoint(brv.Average, 0);
                    dc.DrawEllipse(Brushes.Transparent, avgPen, avgP, MarkerRadius, MarkerRadius);

                    Point p1 = GetPoint(brv.Average, -1);
                    // The line is shortened so it stops at the circle's edge instead of crossing
                    // the marker.
                    Point p2 = ShortenToMarker(p1, avgP);

                    dc.DrawLine(avgPen, p2, p1);

                    p1 = GetPoint(brv.Average, 1);
                    p2 = ShortenToMarker(p1, avgP);
                    dc.DrawLine(avgPen, p2, p1);
                }

                return;
            }

            if (brv.Average >= 0 && brv.GoodPacketCount > 0)
            {
                Pen avgPen = new Pen(Brushes.Red, 1.0);
                avgPen.Freeze();
                Point avgP = GetPoint(brv.Average, 0);
                dc.DrawEllipse(Brushes.Transparent, avgPen, avgP, MarkerRadius, MarkerRadius);

                if (brv.FirstValue != null)
                {
                    Point p1 = GetPoint(brv.FirstValue.Latency, -brv.FirstValue.Distance);
                    Point p2 = ShortenToMarker(p1, avgP);

                    dc.DrawLine(avgPen, p2, p1);
                }

                if (brv.SecondValue != null)
                {
                    Point p1 = GetPoint(brv.SecondValue.Latency, brv.SecondValue.Distance);
                    Point p2 = ShortenToMarker(p1, avgP);
                    dc.DrawLine(avgPen, p2, p1);
                }

                return;
            }

            if (brv.FirstValue != null && brv.SecondValue != null)
            {
                Point p1 = GetPoint(brv.FirstValue.Latency, -brv.FirstValue.Distance);
                Point p2 = GetPoint(brv.SecondValue.Latency, brv.SecondValue.Distance);
                dc.DrawLine(new Pen(Brushes.Red, 1.0), p1, p2);
            }
        }

        /// <summary>
        /// Returns the point on the segment from `from` toward `to` that lies MarkerRadius short of
        /// `to`. For example, from (0,0) to (10,0) gives a length of 6.5 and the point (6.5,0).
        /// </summary>
        Point ShortenToMarker(Point from, Point to)
        {
            Vector vec = new Vector(to.X - from.X, to.Y - from.Y);
            double lenOrig = vec.Length - MarkerRadius;
            vec.Normalize();
            vec = Vector.Multiply(vec, lenOrig);
            return new Point(from.X + vec.X, from.Y + vec.Y);
        }

        /// <summary>
        /// x = latency / bry * usable width. y is CenterY for distance 0 and Height * distance +
        /// CenterY otherwise. Example: with bry 100, latency 25 and width 196, x is 49; a distance
        /// of -2 gives y = -30.
        /// </summary>
        Point GetPoint(float latency, int distance)
        {
            float coef = latency / bry;
            Point p = new Point(coef * ClearTextFile, CenterY);
            if (distance != 0)
            {
                p.Y = this.Height * distance + CenterY;
            }
            return p;
        }

        /// <summary>
        /// Marks the last latency with a 6-by-6 blue X centred on the row's midline. It skips NaN,
        /// negative values and rows with no good packets.
        /// </summary>
        void DrawLastLatency(DrawingContext dc)
        {
            if (float.IsNaN(brv.LastLatency) || brv.LastLatency < 0 || brv.GoodPacketCount == 0)
                return;

            float x = (brv.LastLatency) / bry * (float)ClearTextFile;
            float y = CenterY;
            Pen barrier = new Pen(Brushes.Blue, 1.0);
            barrier.Freeze();
            Point p1 = new Point(x - 3, y - 3);
            Point p2 = new Point(x + 3, y + 3);
            dc.DrawLine(barrier, p1, p2);

            p1 = new Point(x + 3, y - 3);
            p2 = new Point(x - 3, y + 3);
            dc.DrawLine(barrier, p1, p2);
        }

        void DrawPacketLoss(DrawingContext dc)
        {
            if (brv.ShouldDrawPacketLoss)
            {
                // The bar's width is the loss divided by the LostPacketPc threshold, or by 30 when
                // there are no settings or the setting is not positive. A loss equal to the
                // threshold fills the whole width. Example: a loss of 15 with a threshold of 30
                // and a width of 196 gives 98.
                double pollip_width = brv.PacketLoss * ClearTextFile / (currentWrapper.Settings?.LostPacketPc > 0 ? currentWrapper.Settings.LostPacketPc : 30);
                // The bar spans 15% to 85% of the row height.
                Rect lossRect = new Rect(0, ActualHeight * 0.3 / 2.0, pollip_width, ActualHeight * 0.7);

                dc.DrawRectangle(Brushes.DarkSalmon, null, lossRect);

                // The lighter inner fill is inset one pixel at the top, bottom and right. It is
                // drawn only when the bar is wider than 1, so its width stays positive.
                if (lossRect.Width > 1)
                {
                    Rect packetRect = new Rect(lossRect.X, lossRect.Y + 1, lossRect.Width - 1,
                        lossRect.Height - 2);
                    dc.DrawRectangle(Brushes.LightPink, null, packetRect);
                }
            }
        }

        void DrawRange(DrawingContext dc)
        {
            // A range needs at least two good packets; with fewer there is no minimum and maximum
            // to span.
            if (brv.GoodPacketCount < 2)
                return;

            Pen pen = new Pen(Brushes.Gray, 1.0);
            pen.Freeze();

            Point p1, p2;
            float start = (float)(brv.Minimum / bry * ClearTextFile);
            float end = (float)(brv.Maximum / bry * ClearTextFile);
            float mid = (float)ActualHeight / 2.0f;

            p1 = new Point(start, mid - 3);
            p2 = new Point(start, mid + 3);
            dc.DrawLine(pen, p1, p2);

            p1 = new Point(end, mid - 3);
            p2 = new Point(end, mid + 3);
            dc.DrawLine(pen, p1, p2);

            p1 = new Point(start, mid);
            p2 = new Point(end, mid);
            dc.DrawLine(pen, p1, p2);
        }
    }
}
