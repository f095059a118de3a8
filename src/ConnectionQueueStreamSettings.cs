/*
 * Keeps one shared IHostStatDef array in a static field, null until assigned.
 */
using Seldevel.Model;

namespace IxdaRex;

internal sealed class ConnectionQueueStreamSettings
{
  internal static IHostStatDef[] currentWrapper;
}
