namespace Seldevel.ScriptedDOMPage
{
    /// <summary>
    /// Where the renderer placed a control's element; compared by value.
    /// </summary>
    public class ControlElementPosition
    {
        public ControlElementPosition(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as ControlElementPosition;
            return other != null && other.X == X && other.Y == Y;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        public static bool operator ==(ControlElementPosition a, ControlElementPosition b)
        {
            if ((object)a == null)
                return (object)b == null;
            return a.Equals(b);
        }

        public static bool operator !=(ControlElementPosition a, ControlElementPosition b)
        {
            return !(a == b);
        }
    }
}
