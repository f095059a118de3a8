/*
 * Converts an object to a SharpPcap LibPcapLiveDevice with as, so a mismatch or null gives null.
 */
using WinPcapDevice = SharpPcap.LibPcap.LibPcapLiveDevice;

namespace IxdaRex;

internal sealed class TreeNodeLayout
{
  internal static WinPcapDevice ClearTextFile(object currentWrapper)
  {
    return currentWrapper as WinPcapDevice;
  }
}
