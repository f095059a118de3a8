/*
 * Keeps one shared SessionModel value that every caller reads and writes.
 */
using IxdaRex.WPF.SessionManagement;

namespace IxdaRex;

internal sealed class ComponentTokenStreamSettings
{
  internal static SessionModel currentWrapper;
}
