using System;

namespace IxdaRex
{
    class ViewTable
    {
        internal static Seldevel.Model.IHostStatDef ReduceMethod(object keywordsList)
        {
            return keywordsList as Seldevel.Model.IHostStatDef;
        }
    }
}
