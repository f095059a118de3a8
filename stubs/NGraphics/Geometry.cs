// Stand-in for NGraphics (not served by any registry): the value types the program and its graph renderer use.
namespace NGraphics
{
    public struct Size
    {
        public double Width;
        public double Height;

        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }
    }

    public struct Point
    {
        public double X;
        public double Y;

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Rect
    {
        public double X;
        public double Y;
        public double Width;
        public double Height;

        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    /// <summary>A colour with components from 0 to 1.</summary>
    public struct Color
    {
        public double Red;
        public double Green;
        public double Blue;
        public double Alpha;

        public Color(double red, double green, double blue, double alpha = 1.0)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
        }
    }

    public class Pen
    {
        public Color Color;
        public double Width;

        public Pen(Color color, double width = 1.0)
        {
            Color = color;
            Width = width;
        }
    }

    public abstract class Brush
    {
    }

    public class SolidBrush : Brush
    {
        public Color Color;

        public SolidBrush(Color color)
        {
            Color = color;
        }
    }

    public class Font
    {
        public string Family;
        public double Size;

        public Font(string family, double size)
        {
            Family = family;
            Size = size;
        }
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }
}
