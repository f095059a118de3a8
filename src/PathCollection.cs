namespace IxdaRex
{
    internal sealed class PathCollection
    {
        internal static System.DateTime ReduceMethod(System.DateTime keywordsList, System.TimeSpan pathHandle)
        {
            // Adds the span, keeping the kind; a result outside year 1 to 9999 throws
            // ArgumentOutOfRangeException.
            return keywordsList + pathHandle;
        }
    }
}
