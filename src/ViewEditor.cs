/*
 * Holds one internal static IHostEvents slot that the whole assembly shares.
 */
namespace IxdaRex
{
    internal sealed class ViewEditor
    {
        internal static Seldevel.Controller.IHostEvents keywordsList;
    }
}
