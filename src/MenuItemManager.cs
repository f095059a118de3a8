/*
 * Subtracts a span from a time, e.g. 10:00 minus 90 minutes gives 08:30; a result before
 * DateTime.MinValue throws ArgumentOutOfRangeException.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace IxdaRex
{
    sealed class MenuItemManager
    {
        internal static System.DateTime ReduceMethod (System.DateTime keywordsList, System.TimeSpan pathHandle)
        {
            return keywordsList - pathHandle;
        }
    }
}
