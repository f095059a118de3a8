/*
 * Draws a jitter graph onto a bitmap that fills the canvas and is redrawn on every render pass.
 * Each pass takes the blocks returned by pageSite.AllocatePartition and picks a vertical scale,
 * either a fixed value from the display settings or the largest block jitter. It reports a changed
 * scale through PublishProject, then draws one vertical segment per block. GetBitmap hands each
 * pass a blank bitmap of the canvas's current size, and EnableContext asks WPF for a new pass.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Seldevel.Settings;

namespace IxdaRex {
    public class DirectoryTree : Canvas {
        private Image image;
        private WriteableBitmap bitmap;
        private PageSite pageSite;

        /// <summary>
        /// Raised with the new vertical scale whenever it differs from the scale of the previous
        /// draw; lastMaxJitter starts at 0, so a first scale of 0 raises nothing.
        /// </summary>
        public event Action<float> PublishProject;

        /// <summary>
        /// Invoked on every draw without a null check, so it must be assigned before the canvas
        /// first renders.
        /// </summary>
        public Func<DisplaySettings> GetDisplaySettings { get; set; }

        public static readonly Color dos = ConnectionInvoker.RebuildMenu(TemplateStream.optionsMap);

        private float lastMaxJitter;

        public DirectoryTree(PageSite pageSite) {
            this.pageSite = pageSite;

            this.image = new Image();

            this.image.HorizontalAlignment = HorizontalAlignment.Left;
            this.image.VerticalAlignment = VerticalAlignment.Top;
            // Stretch None at 96 dpi keeps one bitmap pixel per layout unit, so a block's
            // BucketNumber is also its pixel column.
            this.image.Stretch = Stretch.None;

            RenderOptions.SetBitmapScalingMode(this.image, BitmapScalingMode.NearestNeighbor);
            RenderOptions.SetEdgeMode(this.image, EdgeMode.Aliased);
            this.Children.Add(this.image);
        }

        WriteableBitmap GetBitmap() {
            // The bitmap is rebuilt only on first use or when the truncated canvas size no longer
            // matches; otherwise the existing bitmap is wiped so that each draw starts blank.
            if ((this.bitmap == null) || (this.image.Width != (int) this.ActualWidth) ||
                (this.image.Height != (int) this.ActualHeight)) {
                this.image.Width = (int) this.ActualWidth;
                this.image.Height = (int) this.ActualHeight;

                var dpi = 96.0;

                // Math.Max keeps each side at least one pixel, because a canvas that has not been
                // laid out yet reports a size of zero.
                this.bitmap = new WriteableBitmap(Math.Max(1, (int) this.ActualWidth), Math.Max(1, (int) this.ActualHeight), dpi, dpi, PixelFormats.Pbgra32, null);
                this.image.Source = this.bitmap;
            }
            else {
                this.bitmap.Clear();
            }

            return this.bitmap;
        }

        protected override void OnRender(DrawingContext dc) {
            base.OnRender(dc);

            this.DrawJitter();
        }

        public void EnableContext() {
            // Invalidating forces OnRender and so a full redraw from the current block data.
            InvalidateVisual();
        }

        void DrawJitter() {
            var target = this.GetBitmap();

            var blockCount = this.pageSite.AllocatePartition();
            var maxJitter = 0.0f;

            var displaySettings = GetDisplaySettings();


            // A positive ScaleJitterMS fixes the scale; otherwise the tallest block sets it and
            // reaches the top edge.
            if (displaySettings.ScaleJitterMS > 0) {
                maxJitter = displaySettings.ScaleJitterMS;
            }
            else {
                foreach (var block in blockCount) {
                    if (block.Jitter > maxJitter) {
                        maxJitter = block.Jitter;
                    }
                }
            }


            if (this.lastMaxJitter != maxJitter) {
                this.lastMaxJitter = maxJitter;
                this.PublishProject?.Invoke(maxJitter);
            }


            // The bitmap context keeps the bitmap locked for the whole loop and releases it when
            // disposed.
            using (var context = target.GetBitmapContext()) {
                foreach (var block in blockCount) {
                    if (!block.HasData && !block.HasLostPackets) {
                        continue;
                    }

                    int y1;
                    if (block.Jitter != 0.0f) {
                        // Heights are flipped because y grows downward: with ActualHeight 100 and
                        // maxJitter 20, a Jitter of 5 gives 100 - 25 = 75, while zero jitter sits
                        // on the bottom row.
                        y1 = (int) (ActualHeight - Math.Round(block.Jitter / maxJitter * ActualHeight));
                    }
                    else {
                        y1 = (int) ActualHeight;
                    }

                    int y0;
                    // A NaN connector means there is no previous point to join, so the segment
                    // collapses to a single pixel at y1.
                    if (!float.IsNaN(block.JitterConnector)) {
                        y0 = (int) (ActualHeight - Math.Round(block.JitterConnector / maxJitter * ActualHeight));
                    }
                    else {
                        y0 = y1;
                    }

                    // Each block becomes a one-pixel-wide vertical segment in column BucketNumber,
                    // running from its own height to its connector height, in the static color
                    // dos.
                    target.DrawLineAa(block.BucketNumber, y1, block.BucketNumber, y0, dos, 1);
                }
            }
        }
    }

}
