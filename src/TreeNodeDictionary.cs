/*
 * Casts an object to SocketException; null passes through, and another type throws.
 */
using System.Net.Sockets;

namespace IxdaRex;

internal sealed class TreeNodeDictionary
{
  internal static SocketException ClearTextFile(object currentWrapper)
  {
    return (SocketException)currentWrapper;
  }
}
