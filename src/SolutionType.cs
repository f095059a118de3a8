/*
 * Converts an object to PacketDotNet TcpPacket with as, giving null on any mismatch.
 */
using PacketDotNet;

namespace IxdaRex;

internal sealed class SolutionType
{
  internal static TcpPacket ClearTextFile(object currentWrapper)
  {
    return currentWrapper as TcpPacket;
  }
}
