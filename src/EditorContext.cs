/*
 * Renders a jitter graph into a bitmap shown by one Image child of this canvas. Each OnRender asks
 * GetBitmap for a bitmap matching the control's size, works out the vertical scale, notifies
 * listeners when it changes, and then draws a dashed target line and one vertical segment per item
 * that has data. GetDisplaySettings must be set before the first render, since DrawJitterGraph
 * calls it with no null check. LoadPackage only invalidates the visual, so drawing always runs
 * through OnRender.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System;
using Seldevel.Settings;

namespace IxdaRex
{
    public class EditorContext : Canvas
    {
        public static readonly Color JITTER_LINE_COLOR = ToolbarFactory.Color(ControlScope.queryLength);
        public static readonly Color TARGET_LINE_COLOR = ToolbarFactory.Color(ControlScope.reasonInitialized);

        private Image _image;
        private WriteableBitmap _writeableBitmap;
        private ClientCollection _viewModel;
        private Func<DisplaySettings> getDisplaySettings;
        /// <summary>
        /// Jitter value mapped to the top pixel row in the last render; 0 before any render.
        /// </summary>
        private float _maxxOfScale;

        public EditorContext(ClientCollection viewModel)
        {
            _viewModel = viewModel;

            _image = new Image();
            _image.HorizontalAlignment = HorizontalAlignment.Left;
            _image.VerticalAlignment = VerticalAlignment.Top;
            // No stretching and nearest-neighbour, aliased rendering keep bitmap pixels one to one
            // with screen pixels.
            _image.Stretch = Stretch.None;
            RenderOptions.SetBitmapScalingMode(this._image, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetEdgeMode(this._image, EdgeMode.Aliased);

            this.Children.Add(_image);
        }

        public float ReduceMethod { get { return this._maxxOfScale; } }

        /// <summary>
        /// Raised with the new scale maximum each time a render finds it differs from the previous
        /// one.
        /// </summary>
        public event Action<float> UncheckGroup;

        public Func<DisplaySettings> GetDisplaySettings
        {
            get { return this.getDisplaySettings; }
            set { this.getDisplaySettings = value; }
        }

        /// <summary>
        /// Reuses the bitmap, cleared, while the control size is unchanged, and otherwise builds a
        /// new one and sets it as the image source.
        /// </summary>
        private WriteableBitmap GetBitmap()
        {
            if (this._writeableBitmap == null || 
                this._image.Width != (int)this.ActualWidth || 
                this._image.Height != (int)this.ActualHeight)
            {
                this._image.Width = (int)this.ActualWidth;
                this._image.Height = (int)this.ActualHeight;

                double dpi = 96;
                // A WriteableBitmap must have positive dimensions, so a control that is not yet
                // laid out gets a 1x1 bitmap.
                this._writeableBitmap = new WriteableBitmap(Math.Max(1, (int)this.ActualWidth), Math.Max(1, (int)this.ActualHeight), dpi, dpi, PixelFormats.Pbgra32, null);
                this._image.Source = this._writeableBitmap;
            }
            else
            {                
                this._writeableBitmap.Clear();
            }

            return this._writeableBitmap;
        }

        public void LoadPackage()
        {
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            this.DrawJitterGraph();
        }

        private void DrawJitterGraph()
        {
            WriteableBitmap bitmap = this.GetBitmap();
            // Only the items returned here are scanned for auto-scaling and drawn.
            DriveLoader[] checkedHopsTargets = this._viewModel.CheckActivator();
            float maxJitter = 0;

            // Re-calculate max jitter value - only if we're on auto-scaling
            DisplaySettings settings = this.GetDisplaySettings();
            // A positive ScaleJitterMS fixes the scale; 0 or less means the scale comes from the
            // largest jitter among the items.
            if (settings.ScaleJitterMS > 0)
			{
                maxJitter = settings.ScaleJitterMS;
			}
            else
			{
                foreach (var pingReply in checkedHopsTargets)
                {
                    if (pingReply.Jitter > maxJitter)
                    {
                        maxJitter = (float)pingReply.Jitter;
                    }
                }
            }

            // Listeners hear only of real changes, not of every redraw.
            if (this._maxxOfScale != maxJitter)
            {
                this._maxxOfScale = maxJitter;
                if (this.UncheckGroup != null)
                {
                    this.UncheckGroup(maxJitter);
                }
            }

            using (BitmapContext context = bitmap.GetBitmapContext())
            {
                // Maps a value to a row with zero at the bottom edge, e.g. target 20 with max 80
                // on a 100 px tall control gives row 75. If maxJitter is 0 (auto-scale with no
                // jitter) the target line is not drawn.
                int jitterTargetLineY = maxJitter > 0 ? (int)(ActualHeight - Math.Round(settings.JitterGraphTargetLine / maxJitter * ActualHeight)) : 0;
                int width = (int)this.ActualWidth;
                // The condition skips the target line when the scale is 0; the line is drawn as
                // short dashes, each 3 px long.
                for (int ii = 0; maxJitter > 0 && ii < width; ii += 3)
                {
                    bitmap.DrawLineAa(ii * 3, jitterTargetLineY, ii * 3 + 3, jitterTargetLineY, TARGET_LINE_COLOR, 1);
                }

                foreach (var pingReply in checkedHopsTargets)
                {
                    // Items with neither data nor lost packets are skipped and leave a gap at
                    // their column.
                    if (!pingReply.HasData && !pingReply.HasLostPackets)
                    {
                        continue;
                    }

                    int jitterStartingY;
                    // For example, jitter 30 with a scale of 60 on a 200 px control gives row 200
                    // - 100 = 100; zero jitter goes to the bottom row.
                    if (pingReply.Jitter != 0)
                    {
                        jitterStartingY = (int)(ActualHeight - Math.Round(pingReply.Jitter / maxJitter * this.ActualHeight));
                    }
                    else
                    {
                        jitterStartingY = (int)this.ActualHeight;
                    }

                    int jitterEndingY;
                    // A NaN connector makes the segment a single point at the starting row.
                    if (!float.IsNaN(pingReply.JitterConnector))
                    {
                        jitterEndingY = (int)(ActualHeight - Math.Round(pingReply.JitterConnector / maxJitter * this.ActualHeight));
                    }
                    else
                    {
                        jitterEndingY = jitterStartingY;
                    }

                    // Both ends share the bucket column, so each item becomes a vertical segment
                    // from its own jitter to its connector value.
                    int jitterStartingX = pingReply.BucketNumber;
                    int jitterEndingX = pingReply.BucketNumber;

                    bitmap.DrawLineAa(jitterStartingX, jitterStartingY, jitterEndingX, jitterEndingY, JITTER_LINE_COLOR, 1);
                }
            }
        }
    }
}
