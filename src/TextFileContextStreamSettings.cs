/*
 * Casts an object to PluginToken and throws InvalidCastException on a mismatched type.
 */
namespace IxdaRex;

internal sealed class TextFileContextStreamSettings
{
  internal static PluginToken ClearTextFile(object currentWrapper)
  {
    return (PluginToken)currentWrapper;
  }
}
