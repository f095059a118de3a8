/*
 * Allocates a FrameworkElement array of the given length, all slots null.
 */
using System.Windows;

namespace IxdaRex
{
    sealed class MenuDesigner
    {
        internal static FrameworkElement[] ReduceMethod (int keywordsList)
        {
            return new FrameworkElement[keywordsList];
        }
    }
}
