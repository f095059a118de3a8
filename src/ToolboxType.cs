using System;

namespace IxdaRex
{
    class ToolboxType
    {
        internal static Action<MenuList> ReduceMethod(object keywordsList)
        {
            return (Action<MenuList>)keywordsList;
        }
    }
}
