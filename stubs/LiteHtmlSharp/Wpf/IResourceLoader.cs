// Stand-in for LiteHtmlSharp.Wpf.IResourceLoader (the LiteHtmlSharp library is served by no registry): what the
// HTML panel asks for the style sheets, images and scripts a page names.
namespace LiteHtmlSharp.Wpf
{
    public interface IResourceLoader
    {
        byte[] GetResourceBytes(string resource);

        string GetResourceString(string resource);
    }
}
