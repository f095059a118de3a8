using System;

namespace IxdaRex
{
    class ToolboxContext
    {
        internal static BuilderConverter ReduceMethod(object keywordsList)
        {
            return (BuilderConverter)keywordsList;
        }
    }
}
