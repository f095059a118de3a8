// Stand-in for LiteHtmlSharp.Document (the LiteHtmlSharp library is served by no registry). It holds the rendered
// HTML and the boxes of the elements created for it; with no layout engine its height is that of an empty page.
using System;
using System.Collections.Generic;

namespace LiteHtmlSharp
{
    public class Document
    {
        readonly Dictionary<int, ElementInfo> elements = new Dictionary<int, ElementInfo>();

        public string Html { get; internal set; }

        public event Action ViewElementsNeedLayout;

        public int Render(int maxWidth)
        {
            ViewElementsNeedLayout?.Invoke();
            return maxWidth;
        }

        public int Height()
        {
            return 0;
        }

        public ElementInfo GetElementInfo(int tagId)
        {
            ElementInfo info;
            return elements.TryGetValue(tagId, out info) ? info : null;
        }
    }
}
