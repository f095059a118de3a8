using System;

namespace IxdaRex
{
    class XmlFileOptionsDeviceStream
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(AddinEventArgs).TypeHandle;
        }
    }
}
