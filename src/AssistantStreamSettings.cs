/*
 * Keeps one shared NetworkInterface array in a static field, null until assigned.
 */
using System.Net.NetworkInformation;

namespace IxdaRex;

internal sealed class AssistantStreamSettings
{
  internal static NetworkInterface[] currentWrapper;
}
