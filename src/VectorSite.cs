namespace IxdaRex
{
    class VectorSite
    {
        internal static bool ReduceMethod(StreamScope keywordsList, StreamScope pathHandle)
        {
            // Result depends entirely on StreamScope.ClearTemplate; this wrapper adds nothing of
            // its own.
            return StreamScope.ClearTemplate(keywordsList, pathHandle);
        }
    }
}
