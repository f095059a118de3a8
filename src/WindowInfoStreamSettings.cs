/*
 * Converts an object to ExceptionBundle with as, so a mismatch or null gives null.
 */
using Seldevel.ExceptionManagement;

namespace IxdaRex;

internal sealed class WindowInfoStreamSettings
{
  internal static ExceptionBundle ClearTextFile(object currentWrapper)
  {
    return currentWrapper as ExceptionBundle;
  }
}
