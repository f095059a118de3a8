/*
 * Returns a ClientSentinelInfo array's length as nuint; an empty array gives 0.
 */
using Seldevel.Controller;

namespace IxdaRex;

internal sealed class WindowResolverStreamSettings
{
  internal static nuint ClearTextFile(ClientSentinelInfo[] currentWrapper)
  {
    return (nuint)currentWrapper.Length;
  }
}
