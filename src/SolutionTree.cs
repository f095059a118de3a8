namespace IxdaRex
{
    internal sealed class SolutionTree
    {
        internal static bool ReduceMethod(StreamScope keywordsList, StreamScope pathHandle)
        {
            // The result comes entirely from StreamScope's equality operator, with the arguments in the
            // same order.
            return keywordsList == pathHandle;
        }
    }
}
