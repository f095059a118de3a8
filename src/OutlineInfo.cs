/*
 * Hard-casts an object to a routed-event handler; a plain RoutedEventHandler fails this cast.
 */
using System;
using System.Windows;

namespace IxdaRex
{
    internal sealed class OutlineInfo
    {
        internal static EventHandler<RoutedEventArgs> ReduceMethod(object keywordsList)
        {
            return (EventHandler<RoutedEventArgs>)keywordsList;
        }
    }
}
