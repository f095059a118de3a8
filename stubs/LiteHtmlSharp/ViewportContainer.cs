// Stand-in for LiteHtmlSharp.ViewportContainer and LiteHtmlSize (the LiteHtmlSharp library is served by no
// registry): a container with a viewport size.
namespace LiteHtmlSharp
{
    public struct LiteHtmlSize
    {
        public LiteHtmlSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width;
        public double Height;
    }

    public class ViewportContainer : Container
    {
        public LiteHtmlSize Size { get; set; }
    }
}
