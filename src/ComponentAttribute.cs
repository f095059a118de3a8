/*
 * Draws two brackets and two horizontal lines on a TreeNodeTable canvas that mark where the parent
 * time graph's view sits within its whole time range. The constructor adds the four shapes at low
 * opacity and starts a timer. When the timer ticks, the shapes fade to zero opacity. CopyPciture
 * starts the timer again and fades the shapes back in, so they stay visible while it keeps being
 * called. PrintBitmap places the shapes from the graph's view times and uses ActualWidth, so it
 * only gives useful positions after the canvas has been laid out.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace IxdaRex {
  public class ComponentAttribute {
    private readonly static SolidColorBrush strokeBrush = Brushes.Black;
    private TreeNodeTable canvas;
    private Polyline leftBracket;
    private Line leftLine;
    private Polyline rightBracket;
    private Line rightLine;
    private const float IdleOpacity = 0.25f;
    private const double BracketWidth = 2;
    private const double StrokeWidth = 2;
    private const double BracketHeight = 12;
    private const int CursorZIndex = 8;
    private const double LineBottom = 10;
    private const double FadeInMilliseconds = 100;
    private const double FadeOutMilliseconds = 800;
    private DispatcherTimer fadeTimer;

    public ComponentAttribute(TreeNodeTable canvas) {
      this.canvas = canvas;
      leftBracket = new Polyline() {
        Stroke = strokeBrush,
        StrokeThickness = StrokeWidth,
        Opacity = IdleOpacity,
        Width = 3,
        Height = 13,
        Points = new System.Windows.Media.PointCollection(new Point[]
        {
            new Point(0,0),
            new Point(BracketWidth,3),
            new Point(BracketWidth,9),
            new Point(0,BracketHeight)
        })
      };
      canvas.Children.Add(leftBracket);
      rightBracket = new Polyline() {
        Stroke = strokeBrush,
        StrokeThickness = StrokeWidth,
        Opacity = IdleOpacity,
        Width = 3,
        Height = 13,
        Points = new System.Windows.Media.PointCollection(new Point[]
        {
            new Point(BracketWidth,0),
            new Point(0,3),
            new Point(0,9),
            new Point(BracketWidth,BracketHeight)
        })
      };
      canvas.Children.Add(rightBracket);
      leftLine = new Line() {
        Stroke = strokeBrush,
        StrokeThickness = StrokeWidth,
        Opacity = IdleOpacity,
      };
      canvas.Children.Add(leftLine);
      rightLine = new Line() {
        Stroke = strokeBrush,
        StrokeThickness = StrokeWidth,
        Opacity = IdleOpacity,
      };
      canvas.Children.Add(rightLine);
      // Z-index 8 keeps the four shapes above canvas children that have a lower z-index.
      Panel.SetZIndex(leftLine, CursorZIndex);
      Panel.SetZIndex(rightLine, CursorZIndex);
      Panel.SetZIndex(leftBracket, CursorZIndex);
      Panel.SetZIndex(rightBracket, CursorZIndex);
      // The lines sit 10 above the bottom, and the brackets span roughly 4 to 17, so each line
      // meets its bracket near the bracket's middle.
      Canvas.SetBottom(leftLine, LineBottom);
      Canvas.SetBottom(rightLine, LineBottom);
      Canvas.SetBottom(leftBracket, 4);
      Canvas.SetBottom(rightBracket, 4);
      // This one timer delays the fade-out, and both CopyPciture and the tick handler work on it.
      fadeTimer = new DispatcherTimer();
      fadeTimer.Interval = TimeSpan.FromMilliseconds(FadeOutMilliseconds);
      fadeTimer.Tick += OnFadeTimerTick;
      fadeTimer.Start();
    }

    /// <summary>
    /// Stopping the timer makes each start give a single fade-out, and one animation object is
    /// shared by all four shapes.
    /// </summary>
    private void OnFadeTimerTick(object sender, EventArgs e) {
      fadeTimer.Stop();
      // Starting from the left bracket's current opacity avoids a visible jump if a fade-in is
      // still running.
      var fadeOut = new DoubleAnimation(leftBracket.Opacity, 0, new Duration(TimeSpan.FromMilliseconds(FadeOutMilliseconds)));

      leftBracket.BeginAnimation(UIElement.OpacityProperty, fadeOut);
      rightBracket.BeginAnimation(UIElement.OpacityProperty, fadeOut);
      leftLine.BeginAnimation(UIElement.OpacityProperty, fadeOut);
      rightLine.BeginAnimation(UIElement.OpacityProperty, fadeOut);
    }

    public void CopyPciture() {
      fadeTimer.Start();
      // The target 0.25 is the same value as IdleOpacity, and the short 100 ms duration makes the
      // shapes reappear quickly.
      var fadeIn = new DoubleAnimation(leftBracket.Opacity, 0.25, new Duration(TimeSpan.FromMilliseconds(FadeInMilliseconds)));
      leftBracket.BeginAnimation(UIElement.OpacityProperty, fadeIn);
      rightBracket.BeginAnimation(UIElement.OpacityProperty, fadeIn);
      leftLine.BeginAnimation(UIElement.OpacityProperty, fadeIn);
      rightLine.BeginAnimation(UIElement.OpacityProperty, fadeIn);
    }

    public void PrintBitmap() {
      var graph = canvas.ParentTimeGraph.GraphVM;
      var totalSpan = graph.MostRecentTime - graph.OldestPossibleTime;
      // An empty range would make both fractions divide by zero, so the shapes keep their last
      // positions.
      if (totalSpan == TimeSpan.Zero) {
        return;
      }
      // With oldest 0 s, most recent 100 s, a view from 25 s to 75 s and a width of 400, the
      // fractions are 0.25 and 0.75, giving leftX 100 and rightX 300.
      var leftFraction = (graph.ViewLeftTime - graph.OldestPossibleTime).TotalMilliseconds / totalSpan.TotalMilliseconds;
      var rightFraction = (graph.ViewRightTime - graph.OldestPossibleTime).TotalMilliseconds / totalSpan.TotalMilliseconds;
      var leftX = canvas.ActualWidth * leftFraction;
      var rightX = canvas.ActualWidth * rightFraction;
      // Subtracting BracketWidth puts the left bracket's right edge at leftX, so in the example it
      // starts at 98.
      Canvas.SetLeft(leftBracket, leftX - BracketWidth);
      Canvas.SetLeft(rightBracket, rightX);
      // The lines cover everything outside the view, with a one-pixel gap at each bracket: 0 to 99
      // and 301 to 400 in the example.
      leftLine.X1 = 0;
      leftLine.X2 = leftX - 1;
      rightLine.X1 = rightX + 1;
      rightLine.X2 = canvas.ActualWidth;
    }
  }
}
