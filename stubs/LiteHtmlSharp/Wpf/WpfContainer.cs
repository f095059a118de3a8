// Stand-in for LiteHtmlSharp.Wpf.WpfContainer (the LiteHtmlSharp library is served by no registry): the container
// with its master style sheet and the loader it asks for resources.
namespace LiteHtmlSharp.Wpf
{
    public class WpfContainer : ViewportContainer
    {
        public WpfContainer(string masterCss, IResourceLoader loader)
        {
            MasterCss = masterCss;
            Loader = loader;
        }

        public string MasterCss { get; private set; }

        public IResourceLoader Loader { get; private set; }
    }
}
