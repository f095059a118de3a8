/*
 * Holds one static IClientTransport, which is null until some code assigns it.
 */
using Remoting;

namespace IxdaRex
{
    internal sealed class TreeNode
    {
        internal static IClientTransport keywordsList;
    }
}
