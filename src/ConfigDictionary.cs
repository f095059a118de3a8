/*
 * Keeps one shared IScreenResponse in a static field, null until assigned.
 */
using ScreenService;

namespace IxdaRex;

internal sealed class ConfigDictionary
{
  internal static IScreenResponse currentWrapper;
}
