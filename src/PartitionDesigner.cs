/*
 * Draws a 20-pixel strip that places itself in a parent grid and shows two small labels, one on
 * the left and one on the right. Behind the labels it paints the three rectangles held by the
 * shared DockingPaneQueue. CopyPciture is what updates the strip: it takes a number and the
 * column's current width, fits the labels into that width by shortening or blanking them, and then
 * redraws. The clip set afterwards lets only slanted patches around the visible labels show
 * through.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace IxdaRex
{
    public class PartitionDesigner : Grid
    {
        private TextBlock latencyText;
        private TextBlock locationText;

        public DockingPaneQueue bsd;
        public Grid bse;

        private double columnWidth;
        private GridViewColumn column;
        private float lastValue;

        /// <summary>
        /// The constructor adds the strip to parent.Children, so building one is enough to place it
        /// on screen.
        /// </summary>
        public PartitionDesigner(Grid parent, DockingPaneQueue paneQueue, GridViewColumn column)
        {
            this.column = column;
            bse = parent;

            bsd = paneQueue;
            VerticalAlignment = VerticalAlignment.Stretch;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            Height = 20d;

            latencyText = new TextBlock();
            // Both labels use 85% of the default font size so they fit inside the 20-pixel height.
            latencyText.FontSize = latencyText.FontSize * 0.85;
            latencyText.Text = StoreTree.ClearTextFile(98305);
            latencyText.Padding = new Thickness(2, 4, 2, 0);
            latencyText.HorizontalAlignment = HorizontalAlignment.Left;

            locationText = new TextBlock();
            locationText.Text = StoreTree.ClearTextFile(98305);
            locationText.FontSize = locationText.FontSize * 0.85;
            locationText.Padding = new Thickness(2, 4, 2, 0);
            locationText.HorizontalAlignment = HorizontalAlignment.Right;

            int newIndex = Children.Add(latencyText);
            int newIndex2 = Children.Add(locationText);
            int newIndex4 = bse.Children.Add(this);
        }

        // The palette these came from (ProjectService, a delegate's name here) is not in the code:
        // a light grey background, a light blue band and a grey edge.
        private static Brush backgroundBrush = ToolbarFactory.ColorBrush(ToolboxStack.GenerateFile(245, 245, 245, 200));
        private static Brush bandBrush = ToolbarFactory.ColorBrush(ToolboxStack.GenerateFile(173, 216, 230, 120));
        private static Brush edgeBrush = ToolbarFactory.ColorBrush(ToolboxStack.GenerateFile(112, 112, 117));

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            // The rectangles are painted in this order, so each one covers any overlap with the
            // one before.
            dc.DrawRectangle(backgroundBrush, null, bsd.cbx);
            dc.DrawRectangle(bandBrush, null, bsd.cby);
            dc.DrawRectangle(edgeBrush, null, bsd.userDataInitialized);
        }

        /// <summary>
        /// Builds the clip from at most two closed quadrilaterals. The left one runs from x=0 to
        /// the latency label's width at the top and to that width plus 15 at the bottom. For a
        /// label 40 wide and a height of 20, its corners are (0,0), (0,20), (55,20) and (40,0). The
        /// right one mirrors this from columnWidth+10.
        /// </summary>
        void UpdateClip()
        {
            PathGeometry geometry = new PathGeometry();

            bool latencyVisible = latencyText.Visibility == Visibility.Visible && latencyText.ActualWidth > 0 && !string.IsNullOrEmpty(latencyText.Text);
            if (latencyVisible)
            {
                PathFigure fig = new PathFigure();
                fig.StartPoint = new Point(0, 0);
                fig.IsClosed = true;
                // The segments are left unstroked because the figure is used only as a clip, never
                // drawn.
                fig.Segments.Add(new LineSegment(new Point(0, this.Height), false));
                fig.Segments.Add(new LineSegment(new Point(latencyText.ActualWidth + 15, this.Height), false));
                fig.Segments.Add(new LineSegment(new Point(latencyText.ActualWidth, 0), false));
                geometry.Figures.Add(fig);
            }

            bool locationVisible = locationText.Visibility == Visibility.Visible && locationText.ActualWidth > 0 && !string.IsNullOrEmpty(locationText.Text);
            if (locationVisible)
            {
                PathFigure fig = new PathFigure();
                fig.StartPoint = new Point(columnWidth + 10, 0);
                fig.IsClosed = true;
                fig.Segments.Add(new LineSegment(new Point(columnWidth + 10, this.Height), false));
                fig.Segments.Add(new LineSegment(new Point(columnWidth - (locationText.ActualWidth + 15), this.Height), false));
                fig.Segments.Add(new LineSegment(new Point(columnWidth - locationText.ActualWidth, 0), false));
                geometry.Figures.Add(fig);
            }

            // If neither label passes its visibility test, the geometry is empty and the whole
            // strip is clipped away.
            Clip = geometry;
        }

        /// <summary>
        /// Returns early when both the width and the value match the last call, which saves the
        /// forced layout passes below. The value check is exact float equality.
        /// </summary>
        public void CopyPciture(float value)
        {
            if (column.ActualWidth == columnWidth && lastValue == value)
                return;

            lastValue = value;
            columnWidth = column.ActualWidth;

            // A column narrower than 85 pixels hides the whole strip and leaves the labels as they
            // are.
            float minimumSpace = 85f;
            if (columnWidth < minimumSpace)
            {
                Visibility = Visibility.Hidden;
                return;
            }
            else
                Visibility = Visibility.Visible;

            double freeSpace = columnWidth - minimumSpace;

            // UpdateLayout is called right after each text change so that ActualWidth reflects the
            // new text before it is compared.
            latencyText.Text = StoreTree.ClearTextFile(98305); latencyText.UpdateLayout();
            locationText.Text = value.ToString(StoreTree.ClearTextFile(98314)) + StoreTree.ClearTextFile(13561); locationText.UpdateLayout();
            freeSpace -= locationText.ActualWidth;
            // Example: a column of 200 leaves 115. If the location label takes 50, 65 remains, and
            // the latency label falls back to the shorter text and then to empty until it fits.
            if (latencyText.ActualWidth > freeSpace)
            {
                latencyText.Text = StoreTree.ClearTextFile(13568); latencyText.UpdateLayout();
                if (latencyText.ActualWidth > freeSpace)
                {
                    latencyText.Text = string.Empty; latencyText.UpdateLayout();
                }
            }

            freeSpace -= latencyText.ActualWidth;
            if (freeSpace < 0)
            {
                // When the space still goes negative, the location label drops its suffix and
                // keeps only the formatted number.
                locationText.Text = value.ToString(StoreTree.ClearTextFile(98314)); locationText.UpdateLayout();
            }

            InvalidateVisual();
            // The clip is rebuilt last because it reads the final label widths and columnWidth.
            UpdateClip();
        }
    }
}
