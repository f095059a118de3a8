using System;

namespace IxdaRex
{
    class ViewConverter
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(XmlFileSite).TypeHandle;
        }
    }
}
