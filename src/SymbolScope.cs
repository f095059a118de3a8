using System;

namespace IxdaRex
{
    class SymbolScope
    {
        internal static RuntimeTypeHandle ReduceMethod()
        {
            return typeof(NetworkConverter).TypeHandle;
        }
    }
}
