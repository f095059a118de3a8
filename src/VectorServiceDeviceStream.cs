namespace IxdaRex
{
    class VectorServiceDeviceStream
    {
        internal static VectorContext ReduceMethod(object keywordsList)
        {
            return keywordsList as VectorContext;
        }
    }
}
