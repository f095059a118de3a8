/*
 * Holds one static WPF Popup, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class ServerSet
    {
        internal static System.Windows.Controls.Primitives.Popup keywordsList;
    }
}
