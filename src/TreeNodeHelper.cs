/*
 * Casts an object to ClientSentinelInfo and throws InvalidCastException on a mismatched type.
 */
using Seldevel.Controller;

namespace IxdaRex;

internal sealed class TreeNodeHelper
{
  internal static ClientSentinelInfo ClearTextFile(object currentWrapper)
  {
    return (ClientSentinelInfo)currentWrapper;
  }
}
