/*
 * Casts an object to string; null stays null, and another type throws InvalidCastException.
 */
namespace IxdaRex;

internal sealed class ToolbarSettings
{
  internal static string ClearTextFile(object currentWrapper)
  {
    return (string)currentWrapper;
  }
}
