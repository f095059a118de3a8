/*
 * Casts an object to TraceWindow, raising InvalidCastException when it is any other type.
 */
using System.Windows;
using System.Windows.Controls;
using IxdaRex.WPF;

namespace IxdaRex
{
    sealed class FormInfo
    {
        internal static TraceWindow ReduceMethod (object keywordsList)
        {
            return (TraceWindow)keywordsList;
        }
    }
}
