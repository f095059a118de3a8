/*
 * Casts an object to Remotable and throws InvalidCastException on a mismatched type.
 */
using Remoting;

namespace IxdaRex;

internal sealed class TemplateTable
{
  internal static Remotable ClearTextFile(object currentWrapper)
  {
    return (Remotable)currentWrapper;
  }
}
