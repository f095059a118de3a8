namespace IxdaRex
{
    class XmlFileDictionary
    {
        internal static System.Type[] ReduceMethod(int keywordsList)
        {
            return new System.Type[keywordsList];
        }
    }
}
