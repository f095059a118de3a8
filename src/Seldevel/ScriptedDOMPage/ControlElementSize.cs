namespace Seldevel.ScriptedDOMPage
{
    /// <summary>
    /// The size the renderer gave a control's element; compared by value.
    /// </summary>
    public class ControlElementSize
    {
        public ControlElementSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; private set; }

        public double Height { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as ControlElementSize;
            return other != null && other.Width == Width && other.Height == Height;
        }

        public override int GetHashCode()
        {
            return Width.GetHashCode() ^ Height.GetHashCode();
        }

        public static bool operator ==(ControlElementSize a, ControlElementSize b)
        {
            if ((object)a == null)
                return (object)b == null;
            return a.Equals(b);
        }

        public static bool operator !=(ControlElementSize a, ControlElementSize b)
        {
            return !(a == b);
        }
    }
}
