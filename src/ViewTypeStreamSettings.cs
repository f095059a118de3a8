/*
 * Allocates an Actipro Ordering array of the given length; zero gives an empty array.
 */
using ActiproSoftware.Text.Utility;

namespace IxdaRex;

internal sealed class ViewTypeStreamSettings
{
  internal static Ordering[] ClearTextFile(int currentWrapper)
  {
    return new Ordering[currentWrapper];
  }
}
