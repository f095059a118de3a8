/*
 * Casts an object to StubFactory and throws InvalidCastException on a mismatched type.
 */
namespace IxdaRex;

internal sealed class StreamService
{
  internal static StubFactory ClearTextFile(object currentWrapper)
  {
    return (StubFactory)currentWrapper;
  }
}
