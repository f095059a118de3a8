/*
 * Keeps one shared WPF DispatcherFrame in a static field, null until assigned.
 */
using System.Windows.Threading;

namespace IxdaRex;

internal sealed class ControlProvider
{
  internal static DispatcherFrame currentWrapper;
}
