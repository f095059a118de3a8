/*
 * Draws markers for the visible time window on a PartitionEditor canvas and fades them out after a
 * pause. The constructor adds two bracket polylines and two horizontal lines to the editor's
 * Children, stacks them above other children and starts the fade timer. UpdateMemory places the
 * brackets at the window edges and stretches the lines over the parts of the graph outside the
 * window. UncheckGroup brings the shapes back to their resting opacity and starts the timer again,
 * so the fade repeats once it ticks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace IxdaRex
{
    public class BuilderOptions
    {
        private static readonly SolidColorBrush BLACK_BRUSH = Brushes.Black;

        /// <summary>
        /// The canvas that holds the four shapes; its ActualWidth also gives the pixel span for
        /// positioning.
        /// </summary>
        private PartitionEditor _viewModel;
        private Polyline _leftTriangle;
        private Line _leftLine;
        private Polyline _rightTriangle;
        private Line _rightLine;
        /// <summary>
        /// Resting opacity for every marker shape, and the target of the show animation in
        /// UncheckGroup.
        /// </summary>
        private const float OPACITY_FINISH = 0.25F;
        /// <summary>
        /// Used both as stroke thickness and as the depth of each bracket's bend.
        /// </summary>
        private const double LINE_LENGTH = 2.0;
        private const double _triangleWidth = 2.0;
        private const double TRIANGLE_HEIGHT = 12.0;
        private const int YLINE_ZINDEX = 8;
        private const double YLINE_Y = 10.00;
        private const double SHOW_DURATION_MS = 100.0;
        private const double FADE_DURATION_MS = 800.0;
        /// <summary>
        /// One-shot delay before fading; FadeTimer_Tick stops it, and only UncheckGroup starts it
        /// again.
        /// </summary>
        private DispatcherTimer fadeTimer;

        public BuilderOptions(PartitionEditor viewModel)
        {
            this._viewModel = viewModel;

            this._leftTriangle = new Polyline();
            this._leftTriangle.Stroke = BLACK_BRUSH;
            this._leftTriangle.StrokeThickness = LINE_LENGTH;
            this._leftTriangle.Opacity = OPACITY_FINISH;
            this._leftTriangle.Width = 3;
            this._leftTriangle.Height = 13;
            // A bracket 12 units tall whose middle part sits LINE_LENGTH to the right, so it
            // bulges towards the inside of the window; the right bracket mirrors it.
            this._leftTriangle.Points = new PointCollection(new Point[] { new Point(0, 0), new Point(LINE_LENGTH, 3), new Point(LINE_LENGTH, 9), new Point(0, TRIANGLE_HEIGHT) });
            viewModel.Children.Add(this._leftTriangle);

            this._rightTriangle = new Polyline();
            this._rightTriangle.Stroke = BLACK_BRUSH;
            this._rightTriangle.StrokeThickness = LINE_LENGTH;
            this._rightTriangle.Opacity = OPACITY_FINISH;
            this._rightTriangle.Width = 3;
            this._rightTriangle.Height = 13;
            this._rightTriangle.Points = new PointCollection(new Point[] { new Point(LINE_LENGTH, 0), new Point(0, 3), new Point(0, 9), new Point(LINE_LENGTH, TRIANGLE_HEIGHT) });
            viewModel.Children.Add(this._rightTriangle);

            // Y1 and Y2 are never set and stay 0, so each line is horizontal and only its X ends
            // change in UpdateMemory.
            this._leftLine = new Line() { Stroke = BLACK_BRUSH, StrokeThickness = LINE_LENGTH, Opacity = OPACITY_FINISH };
            viewModel.Children.Add(this._leftLine);

            this._rightLine = new Line() { Stroke = BLACK_BRUSH, StrokeThickness = LINE_LENGTH, Opacity = OPACITY_FINISH };
            viewModel.Children.Add(this._rightLine);

            // A z-index of 8 keeps all four markers above children with a lower z-index.
            Panel.SetZIndex(this._leftLine, YLINE_ZINDEX);
            Panel.SetZIndex(this._rightLine, YLINE_ZINDEX);
            Panel.SetZIndex(this._leftTriangle, YLINE_ZINDEX);
            Panel.SetZIndex(this._rightTriangle, YLINE_ZINDEX);

            // Lines sit 10 units above the bottom edge; brackets sit at 4 so that their 12-unit
            // height spans the lines.
            Canvas.SetBottom(this._leftLine, YLINE_Y);
            Canvas.SetBottom(this._rightLine, YLINE_Y);
            Canvas.SetBottom(this._leftTriangle, 4);
            Canvas.SetBottom(this._rightTriangle, 4);

            this.fadeTimer = new DispatcherTimer();
            this.fadeTimer.Interval = TimeSpan.FromMilliseconds(FADE_DURATION_MS);
            this.fadeTimer.Tick += this.FadeTimer_Tick;
            this.fadeTimer.Start();
        }

        /// <summary>
        /// Fades all four shapes from their current opacity to 0 over FADE_DURATION_MS.
        /// </summary>
        private void FadeTimer_Tick(object sender, EventArgs e)
        {
            // Stopping here makes the fade happen once for each start of the timer.
            this.fadeTimer.Stop();
            // The start value is read from the left bracket and reused for all four, since every
            // show and fade animation targets the four shapes together.
            var animation = new DoubleAnimation(this._leftTriangle.Opacity, 0, new Duration(TimeSpan.FromMilliseconds(FADE_DURATION_MS)));
            this._leftTriangle.BeginAnimation(UIElement.OpacityProperty, animation);
            this._rightTriangle.BeginAnimation(UIElement.OpacityProperty, animation);
            this._leftLine.BeginAnimation(UIElement.OpacityProperty, animation);
            this._rightLine.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        public void UncheckGroup()
        {
            this.fadeTimer.Start();
            // The animation starts from the current, possibly mid-fade, opacity, so the markers
            // rise to OPACITY_FINISH over SHOW_DURATION_MS with no jump.
            var animation = new DoubleAnimation(this._leftTriangle.Opacity, OPACITY_FINISH, new Duration(TimeSpan.FromMilliseconds(SHOW_DURATION_MS)));
            this._leftTriangle.BeginAnimation(UIElement.OpacityProperty, animation);
            this._rightTriangle.BeginAnimation(UIElement.OpacityProperty, animation);
            this._leftLine.BeginAnimation(UIElement.OpacityProperty, animation);
            this._rightLine.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        /// <summary>
        /// Maps the view window onto pixels by its share of the whole graph duration, e.g. a 100 s
        /// graph viewing 25 s to 75 s on a 400 px editor gives startX 100 and endX 300.
        /// </summary>
        public void UpdateMemory()
        {
            var viewModel = this._viewModel.ParentTimeGraph.GraphVM;

            TimeSpan graphDuration = viewModel.MostRecentTime - viewModel.OldestPossibleTime;

            // Avoid /0 if we don't have data yet
            if (graphDuration == TimeSpan.Zero)
            {
                return;
            }

            double viewLeftOffsetPct = (viewModel.ViewLeftTime - viewModel.OldestPossibleTime).TotalMilliseconds / graphDuration.TotalMilliseconds;
            double viewRightOffsetPct = (viewModel.ViewRightTime - viewModel.OldestPossibleTime).TotalMilliseconds / graphDuration.TotalMilliseconds;

            double startX = _viewModel.ActualWidth * viewLeftOffsetPct;
            double endX = _viewModel.ActualWidth * viewRightOffsetPct;

            // The left bracket is shifted 2 px so that its right edge meets startX; the right
            // bracket begins at endX.
            Canvas.SetLeft(this._leftTriangle, (startX) - 2);
            Canvas.SetLeft(this._rightTriangle, (endX));
            this._leftLine.X1 = 0;
            this._leftLine.X2 = (startX) - 1;

            this._rightLine.X1 = endX + 1;
            this._rightLine.X2 = _viewModel.ActualWidth;
        }
    }
}
