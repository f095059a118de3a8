/*
 * Casts an object to ClientChangedHandler and throws InvalidCastException on a mismatched type.
 */
using Remoting;

namespace IxdaRex;

internal sealed class ToolbarStack
{
  internal static ClientChangedHandler ClearTextFile(object currentWrapper)
  {
    return (ClientChangedHandler)currentWrapper;
  }
}
