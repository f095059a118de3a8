/*
 * Casts an object to NodeTable and throws InvalidCastException on a mismatched type.
 */
namespace IxdaRex;

internal sealed class TemplateCollection
{
  internal static NodeTable ClearTextFile(object currentWrapper)
  {
    return (NodeTable)currentWrapper;
  }
}
