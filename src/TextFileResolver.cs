/*
 * Casts an object to EventHandler<RoutedEventArgs>; null passes through, and another type throws
 * InvalidCastException.
 */
using System;
using System.Windows;

namespace IxdaRex;

internal sealed class TextFileResolver
{
  internal static EventHandler<RoutedEventArgs> ClearTextFile(object currentWrapper)
  {
    return (EventHandler<RoutedEventArgs>)currentWrapper;
  }
}
