/*
 * Holds one internal static IHost slot that the whole assembly shares.
 */
namespace IxdaRex
{
    internal sealed class PathToken
    {
        internal static Seldevel.Model.IHost keywordsList;
    }
}
