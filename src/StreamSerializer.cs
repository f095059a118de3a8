/*
 * Allocates a ProjectEditor array of the given length; zero gives an empty array.
 */
namespace IxdaRex;

internal sealed class StreamSerializer
{
  internal static ProjectEditor[] ClearTextFile(int currentWrapper)
  {
    return new ProjectEditor[currentWrapper];
  }
}
