// Stand-in for LiteHtmlSharp (served by no registry): the program imports LiteHtmlSharp.Resource but uses no type of
// it, so the namespace holds only an internal marker that makes it exist.
namespace LiteHtmlSharp.Resource
{
    internal static class NamespaceMarker { }
}
