using System;

namespace IxdaRex
{
    /// <summary>
    /// Holds a shared format provider, null until assigned (null formats with the current UI culture).
    /// </summary>
    internal sealed class TreeNodeDesigner
    {
        internal static IFormatProvider keywordsList;
    }
}
