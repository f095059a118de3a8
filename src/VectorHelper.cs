/*
 * Converts an object to a WPF TextBlock with as, giving null on mismatch.
 */
using System.Windows.Controls;

namespace IxdaRex;

internal sealed class VectorHelper
{
  internal static TextBlock ClearTextFile(object currentWrapper)
  {
    return currentWrapper as TextBlock;
  }
}
