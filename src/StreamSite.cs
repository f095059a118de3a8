/*
 * Casts an object to CommandEditor and throws InvalidCastException on a mismatched type.
 */
namespace IxdaRex;

internal sealed class StreamSite
{
  internal static CommandEditor ClearTextFile(object currentWrapper)
  {
    return (CommandEditor)currentWrapper;
  }
}
