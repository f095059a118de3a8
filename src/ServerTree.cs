/*
 * Converts an object to SettingsBase with as, giving null on any mismatch.
 */
using Seldevel.Settings;

namespace IxdaRex;

internal sealed class ServerTree
{
  internal static SettingsBase ClearTextFile(object currentWrapper)
  {
    return currentWrapper as SettingsBase;
  }
}
