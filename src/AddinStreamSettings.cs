/*
 * Keeps one shared Jint script Engine in a static field, null until assigned.
 */
using Jint;

namespace IxdaRex;

internal sealed class AddinStreamSettings
{
  internal static Engine currentWrapper;
}
