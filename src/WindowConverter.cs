/*
 * Allocates a zero-filled float array of the given length; zero gives an empty array.
 */
namespace IxdaRex;

internal sealed class WindowConverter
{
  internal static float[] ClearTextFile(int currentWrapper)
  {
    return new float[currentWrapper];
  }
}
