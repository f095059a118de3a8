using System;

namespace IxdaRex
{
    class ToolbarType
    {
        internal static Seldevel.Model.ProgressInfo ReduceMethod(object keywordsList)
        {
            return keywordsList as Seldevel.Model.ProgressInfo;
        }
    }
}
