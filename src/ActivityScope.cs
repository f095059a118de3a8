/*
 * Casts an object to UIElement, throwing InvalidCastException on other types.
 */
using System.Windows;

namespace IxdaRex
{
    internal sealed class ActivityScope
    {
        internal static UIElement ReduceMethod(object keywordsList)
        {
            return (UIElement)keywordsList;
        }
    }
}
