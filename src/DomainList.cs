/*
 * Keeps one shared Adorner array in a static field, null until assigned.
 */
using System.Windows.Documents;

namespace IxdaRex;

internal sealed class DomainList
{
  internal static Adorner[] currentWrapper;
}
