// Stand-in for the platform canvas of NGraphics: an image canvas drawn with System.Drawing (GDI+ on Windows,
// libgdiplus under Mono), whose image saves as PNG.
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Gdi = System.Drawing;

namespace NGraphics
{
    public class SystemDrawingImageCanvas : IImageCanvas
    {
        readonly Gdi.Bitmap bitmap;
        readonly Gdi.Graphics graphics;
        readonly Stack<GraphicsState> states = new Stack<GraphicsState>();
        readonly Size size;

        public SystemDrawingImageCanvas(Size size)
        {
            this.size = size;
            bitmap = new Gdi.Bitmap(Math.Max(1, (int)Math.Ceiling(size.Width)), Math.Max(1, (int)Math.Ceiling(size.Height)), PixelFormat.Format32bppArgb);
            graphics = Gdi.Graphics.FromImage(bitmap);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = Gdi.Text.TextRenderingHint.AntiAlias;
        }

        public void SaveState() => states.Push(graphics.Save());

        public void RestoreState()
        {
            if (states.Count > 0)
                graphics.Restore(states.Pop());
        }

        public void Scale(double sx, double sy) => graphics.ScaleTransform((float)sx, (float)sy);

        public void Translate(double dx, double dy) => graphics.TranslateTransform((float)dx, (float)dy);

        public void DrawPath(IEnumerable<Point> points, Pen pen = null, Brush brush = null)
        {
            var pts = points.Select(p => new Gdi.PointF((float)p.X, (float)p.Y)).ToArray();
            if (pts.Length < 2)
                return;
            if (brush != null && pts.Length > 2)
            {
                using (var b = ToBrush(brush))
                    graphics.FillPolygon(b, pts);
            }
            if (pen != null)
            {
                using (var p = ToPen(pen))
                    graphics.DrawLines(p, pts);
            }
        }

        public void DrawRectangle(Rect frame, Pen pen = null, Brush brush = null)
        {
            var r = new Gdi.RectangleF((float)frame.X, (float)frame.Y, (float)frame.Width, (float)frame.Height);
            if (brush != null)
            {
                using (var b = ToBrush(brush))
                    graphics.FillRectangle(b, r);
            }
            if (pen != null)
            {
                using (var p = ToPen(pen))
                    graphics.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
            }
        }

        public void DrawText(string text, Rect frame, Font font, TextAlignment alignment = TextAlignment.Left, Pen pen = null, Brush brush = null)
        {
            var color = brush is SolidBrush sb ? sb.Color : pen != null ? pen.Color : new Color(0, 0, 0);
            using (var f = new Gdi.Font(font.Family, (float)font.Size, Gdi.GraphicsUnit.Pixel))
            using (var b = new Gdi.SolidBrush(ToColor(color)))
            using (var format = new Gdi.StringFormat())
            {
                format.Alignment = alignment == TextAlignment.Center ? Gdi.StringAlignment.Center
                    : alignment == TextAlignment.Right ? Gdi.StringAlignment.Far : Gdi.StringAlignment.Near;
                graphics.DrawString(text, f, b, new Gdi.RectangleF((float)frame.X, (float)frame.Y, (float)frame.Width, (float)frame.Height), format);
            }
        }

        public IImage GetImage()
        {
            graphics.Flush();
            return new BitmapImage((Gdi.Bitmap)bitmap.Clone(), size);
        }

        static Gdi.Color ToColor(Color c) => Gdi.Color.FromArgb(ToByte(c.Alpha), ToByte(c.Red), ToByte(c.Green), ToByte(c.Blue));

        static int ToByte(double v) => (int)Math.Round(Math.Max(0, Math.Min(1, v)) * 255);

        static Gdi.Pen ToPen(Pen pen) => new Gdi.Pen(ToColor(pen.Color), (float)pen.Width);

        static Gdi.Brush ToBrush(Brush brush) => new Gdi.SolidBrush(brush is SolidBrush sb ? ToColor(sb.Color) : Gdi.Color.Black);

        class BitmapImage : IImage
        {
            readonly Gdi.Bitmap bitmap;

            public BitmapImage(Gdi.Bitmap bitmap, Size size)
            {
                this.bitmap = bitmap;
                Size = size;
            }

            public Size Size { get; }

            public void SaveAsPng(Stream stream) => bitmap.Save(stream, ImageFormat.Png);
        }
    }
}
