namespace IxdaRex
{
    class TreeNodeQueue
    {
        internal static string[] ReduceMethod(int keywordsList)
        {
            return new string[keywordsList];
        }
    }
}
