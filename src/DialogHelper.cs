/*
 * Puts a small translucent triangular arrow on a PartitionEditor host. Setting ReduceMethod fades
 * the arrow's opacity, and a left click raises UncheckGroup while it is shown. The constructor
 * builds the polygon and adds it to the host. It also wires hover brush swaps and a left-click
 * binding through ProjectStack, with CanClickArrow as the gate. The host's SizeChanged handler
 * resizes the arrow and centres it vertically. Visibility is switched only when each opacity
 * animation completes, and it follows the isShown value at that moment.
 */
#region
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Point = System.Windows.Point;
#endregion
namespace IxdaRex
{
    public class DialogHelper
    {
        /// <summary>
        /// The arrow is added to this panel's Children and placed with Canvas attached properties,
        /// and the panel's ActualHeight drives the arrow's height.
        /// </summary>
        private readonly PartitionEditor hostPanel;
        private readonly Polygon arrow;
        private const double ShowDuration = 100.0;
        private const double HideDuration = 100.0;
        /// <summary>
        /// Also the arrow's starting opacity, so the first show animates from 0.4 to 0.4.
        /// </summary>
        private const float VisibleOpacity = 0.4f;
        private const double EdgeMargin = 4.0;
        private const double ArrowSize = 13.0;
        /// <summary>
        /// OnHostSizeChanged clamps the arrow height between these bounds. For example, a host 10
        /// tall gives 2, raised to 15, and a host 100 tall gives 92, capped at 60.
        /// </summary>
        private const double MinArrowHeight = 15.0;
        private const double MaxArrowHeight = 60.0;
        private readonly SolidColorBrush normalBrush;
        private readonly SolidColorBrush hoverBrush;
        
        /// <summary>
        /// Backing field for ReduceMethod, read by AnimateArrow, OnAnimationCompleted and
        /// CanClickArrow.
        /// </summary>
        private bool isShown;
        
        public DialogHelper(PartitionEditor hostPanel)
        {
            var shade = Colors.Black;
            // Alpha 50 of 255 makes the resting fill a faint black, which VisibleOpacity dims
            // further.
            shade.A = 50;
            normalBrush = new SolidColorBrush(shade);
            hoverBrush = new SolidColorBrush(Colors.DeepSkyBlue);
            this.hostPanel = hostPanel;
            // The arrow starts Hidden. Its points (0,0), (13,6.5) and (0,13) form a right-pointing
            // triangle, and Stretch.Fill scales it to Width and Height, so later height changes
            // stretch it.
            arrow = new Polygon
            {
                Stretch = Stretch.Fill,
                Fill = normalBrush,
                Opacity = VisibleOpacity,
                Width = ArrowSize,
                Height = ArrowSize,
                Visibility = Visibility.Hidden,
                Points = new PointCollection(new[]
                {
                    new Point(0.0, 0.0),
                    new Point(ArrowSize, 6.5),
                    new Point(0.0, ArrowSize)
                })
            };
            arrow.MouseEnter += OnArrowMouseEnter;
            arrow.MouseLeave += OnArrowMouseLeave;
            // The click runs OnArrowClicked only when CanClickArrow returns true, that is, while
            // the arrow is shown.
            arrow.InputBindings.Add(
                new MouseBinding(new ProjectStack
                {
                    CanExecuteDelegate = CanClickArrow,
                    ExecuteDelegate = OnArrowClicked
                },
                    new MouseGesture
                    {
                        MouseAction = MouseAction.LeftClick
                    })
            );
            this.hostPanel.SizeChanged += OnHostSizeChanged;
            this.hostPanel.Children.Add(arrow);
            // Z index 8 draws the arrow above host children with a lower index.
            Panel.SetZIndex(arrow, 8);
            // This Top value holds only until the first SizeChanged, which recentres the arrow.
            Canvas.SetTop(arrow, EdgeMargin);
            Canvas.SetRight(arrow, EdgeMargin);
        }
        
        /// <summary>
        /// Every set restarts the animation, even when the value is unchanged.
        /// </summary>
        public bool ReduceMethod
        {
            get => isShown;
            set
            {
                isShown = value;
                AnimateArrow();
            }
        }
        
        /// <summary>
        /// Raised on a click without a null check, so a handler must be attached before the arrow
        /// can be clicked.
        /// </summary>
        public event Action UncheckGroup;
        
        private void OnArrowMouseLeave(object sender, MouseEventArgs e)
        {
            arrow.Fill = normalBrush;
        }
        
        private void OnArrowMouseEnter(object sender, MouseEventArgs e)
        {
            arrow.Fill = hoverBrush;
        }
        
        private void OnHostSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // For a host 30 tall: 30 - 8 = 22, which lies within 15..60, so the height is 22.
            arrow.Height = Math.Min(Math.Max(MinArrowHeight, hostPanel.ActualHeight - 8.0), MaxArrowHeight);
            // This centres the arrow vertically. For a host 100 tall with the height clamped to
            // 60, the top is 50 - 30 = 20.
            Canvas.SetTop(arrow, hostPanel.ActualHeight / 2.0 - arrow.Height / 2.0);
        }
        
        private void AnimateArrow()
        {
            // The animation starts from the current opacity, so a reversal mid-fade continues from
            // where the fade stopped.
            double opacity = arrow.Opacity;
            float num;
            if (!isShown)
            {
                num = 0f;
            }
            else
            {
                num = VisibleOpacity;
            }
            float targetOpacity = num;
            var doubleAnimation = new DoubleAnimation(opacity, targetOpacity, new Duration(TimeSpan.FromMilliseconds(isShown ? ShowDuration : HideDuration)));
            doubleAnimation.Completed += OnAnimationCompleted;
            // BeginAnimation's default handoff replaces any opacity animation that is still
            // running.
            arrow.BeginAnimation(UIElement.OpacityProperty, doubleAnimation);
        }

        private void OnAnimationCompleted(object sender, EventArgs e)
        {
            Visibility visibility;
            // The arrow is hidden only after the fade-out, and a Hidden element receives no mouse
            // input.
            if (!isShown)
            {
                visibility = Visibility.Hidden;
            }
            else
            {
                visibility = Visibility.Visible;
            }
            arrow.Visibility = visibility;
        }

        private bool CanClickArrow()
        {
            return ReduceMethod;
        }

        private void OnArrowClicked()
        {
            UncheckGroup();
        }
    }
}
