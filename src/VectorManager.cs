using System;

namespace IxdaRex
{
    class VectorManager
    {
        internal static PaneLoader ReduceMethod(object keywordsList)
        {
            return (PaneLoader)keywordsList;
        }
    }
}
