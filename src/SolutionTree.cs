namespace IxdaRex
{
    internal sealed class SolutionTree
    {
        internal static bool ReduceMethod(StreamScope keywordsList, StreamScope pathHandle)
        {
            // The result comes entirely from StreamScope.ClearOutline, with the arguments in the
            // same order.
            return StreamScope.ClearOutline(keywordsList, pathHandle);
        }
    }
}
