// Stand-in for NGraphics (not served by any registry): the canvas and image contracts, with the members the
// program and its graph renderer call.
using System.Collections.Generic;
using System.IO;

namespace NGraphics
{
    public interface ICanvas
    {
        void SaveState();
        void RestoreState();
        void Scale(double sx, double sy);
        void Translate(double dx, double dy);
        /// <summary>A polyline through the points; filled (closed) when a brush is given.</summary>
        void DrawPath(IEnumerable<Point> points, Pen pen = null, Brush brush = null);
        void DrawRectangle(Rect frame, Pen pen = null, Brush brush = null);
        void DrawText(string text, Rect frame, Font font, TextAlignment alignment = TextAlignment.Left, Pen pen = null, Brush brush = null);
    }

    public interface IImage
    {
        Size Size { get; }
        void SaveAsPng(Stream stream);
    }

    public interface IImageCanvas : ICanvas
    {
        IImage GetImage();
    }

    public static class CanvasExtensions
    {
        public static void Scale(this ICanvas canvas, double scale)
        {
            canvas.Scale(scale, scale);
        }

        public static void DrawLine(this ICanvas canvas, Point start, Point end, Pen pen)
        {
            canvas.DrawPath(new[] { start, end }, pen);
        }
    }
}
