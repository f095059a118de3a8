/*
 * Holds one static EndPoint, which is null until some code assigns a concrete endpoint.
 */
namespace IxdaRex
{
    internal sealed class PaneType
    {
        internal static System.Net.EndPoint keywordsList;
    }
}
