namespace IxdaRex
{
    class TreeNodeProvider
    {
        internal static ushort[] ReduceMethod(int keywordsList)
        {
            return new ushort[keywordsList];
        }
    }
}
