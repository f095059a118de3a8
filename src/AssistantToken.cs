using LiteHtmlSharp.Wpf;

namespace IxdaRex
{
    /// <summary>
    /// The page loader of the HTML windows (MenuContext): pages, style sheets and images from the
    /// screens' resources (BookmarkInfo), rendered with their template model, and handed to the
    /// HTML panel as its resource loader.
    /// </summary>
    public class AssistantToken : BookmarkInfo, IResourceLoader
    {
        public byte[] GetResourceBytes(string resource)
        {
            return ClearOutline(resource);
        }
    }
}
