/*
 * Keeps one shared BatchUpdateMessage enumerator in a static field, null until assigned.
 */
using System.Collections.Generic;
using MagHubShared.Messaging.Messages.SentinelMessages;

namespace IxdaRex;

internal sealed class EmulatorInfoStreamSettings
{
  internal static IEnumerator<BatchUpdateMessage> currentWrapper;
}
