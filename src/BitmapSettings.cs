/*
 * Casts an object to EventHandler<MouseButtonEventArgs>, throwing InvalidCastException for other
 * delegate types.
 */
using System;
using System.Windows.Input;

namespace IxdaRex
{
    internal sealed class BitmapSettings
    {
        internal static System.EventHandler<MouseButtonEventArgs> ReduceMethod(object keywordsList)
        {
            return (System.EventHandler<MouseButtonEventArgs>)keywordsList;
        }
    }
}
