/*
 * Allocates a zero-filled byte array of the given length; zero gives an empty array.
 */
namespace IxdaRex;

internal sealed class SymbolLoader
{
  internal static byte[] ClearTextFile(int currentWrapper)
  {
    return new byte[currentWrapper];
  }
}
