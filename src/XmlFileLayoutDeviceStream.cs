namespace IxdaRex
{
    class XmlFileLayoutDeviceStream
    {
        internal static nuint ReduceMethod(GroupSerializer.GroupEventArgs[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
