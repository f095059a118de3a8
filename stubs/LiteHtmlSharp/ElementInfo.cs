// Stand-in for LiteHtmlSharp.ElementInfo (the LiteHtmlSharp library is served by no registry): the box of an
// element in the laid-out document.
namespace LiteHtmlSharp
{
    public class ElementInfo
    {
        public int PosX;
        public int PosY;
        public int Width;
        public int Height;
    }
}
