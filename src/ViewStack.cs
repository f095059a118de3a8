/*
 * Casts an object to a WPF TranslateTransform, so a mismatched type throws InvalidCastException.
 */
using System.Windows.Media;

namespace IxdaRex;

internal sealed class ViewStack
{
  internal static TranslateTransform ClearTextFile(object currentWrapper)
  {
    return (TranslateTransform)currentWrapper;
  }
}
