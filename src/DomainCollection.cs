/*
 * Keeps one shared WPF AnimationClock in a static field, null until assigned.
 */
using System.Windows.Media.Animation;

namespace IxdaRex;

internal sealed class DomainCollection
{
  internal static AnimationClock currentWrapper;
}
