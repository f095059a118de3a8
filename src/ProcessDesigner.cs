/*
 * Holds one internal static IRouteHostStat slot that the whole assembly shares.
 */
namespace IxdaRex
{
    internal sealed class ProcessDesigner
    {
        internal static Seldevel.Model.IRouteHostStat keywordsList;
    }
}
