using System;

namespace IxdaRex
{
    class ToolbarProvider
    {
        internal static byte[] ReduceMethod(int keywordsList)
        {
            return new byte[keywordsList];
        }
    }
}
