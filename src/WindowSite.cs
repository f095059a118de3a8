/*
 * Holds one internal static AlertsPanel slot that the whole assembly shares.
 */
namespace IxdaRex
{
    internal sealed class WindowSite
    {
        internal static WPF.AlertsPanel keywordsList;
    }
}
