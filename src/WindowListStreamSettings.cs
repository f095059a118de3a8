/*
 * Converts an object to the WindowsInstaller Installer with as, giving null on mismatch.
 */
using WindowsInstaller;

namespace IxdaRex;

internal sealed class WindowListStreamSettings
{
  internal static Installer ClearTextFile(object currentWrapper)
  {
    return currentWrapper as Installer;
  }
}
