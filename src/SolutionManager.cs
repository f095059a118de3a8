/*
 * Casts an object to GroupContext and throws InvalidCastException on a mismatched type.
 */
namespace IxdaRex;

internal sealed class SolutionManager
{
  internal static GroupContext ClearTextFile(object currentWrapper)
  {
    return (GroupContext)currentWrapper;
  }
}
