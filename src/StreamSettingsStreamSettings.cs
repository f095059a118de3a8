/*
 * Casts an object to a WPF Hyperlink; null passes through, and another type throws.
 */
using System.Windows.Documents;

namespace IxdaRex;

internal sealed class StreamSettingsStreamSettings
{
  internal static Hyperlink ClearTextFile(object currentWrapper)
  {
    return (Hyperlink)currentWrapper;
  }
}
