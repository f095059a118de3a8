/*
 * Converts an object to HostMessageData with as, so a mismatch or null gives null.
 */
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex;

internal sealed class SolutionConverter
{
  internal static HostMessageData ClearTextFile(object currentWrapper)
  {
    return currentWrapper as HostMessageData;
  }
}
