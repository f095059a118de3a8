/*
 * Allocates a DatabaseList array of the given length; zero gives an empty array.
 */
namespace IxdaRex;

internal sealed class StreamInvokerStreamSettings
{
  internal static DatabaseList[] ClearTextFile(int currentWrapper)
  {
    return new DatabaseList[currentWrapper];
  }
}
