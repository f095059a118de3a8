namespace IxdaRex
{
    class XmlFileHelperDeviceStream
    {
        internal static DatabaseFactory[] ReduceMethod(int keywordsList)
        {
            return new DatabaseFactory[keywordsList];
        }
    }
}
