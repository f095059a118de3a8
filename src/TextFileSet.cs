/*
 * Casts an object to PluginOptions and throws InvalidCastException on a mismatched type.
 */
namespace IxdaRex;

internal sealed class TextFileSet
{
  internal static PluginOptions ClearTextFile(object currentWrapper)
  {
    return (PluginOptions)currentWrapper;
  }
}
