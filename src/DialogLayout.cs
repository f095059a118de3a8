/*
 * Keeps one shared SizeChangedEventArgs in a static field, null until assigned.
 */
using System.Windows;

namespace IxdaRex;

internal sealed class DialogLayout
{
  internal static SizeChangedEventArgs currentWrapper;
}
