/*
 * Keeps one shared List of GroupManager in a static field, null until assigned.
 */
using System.Collections.Generic;

namespace IxdaRex;

internal sealed class DomainInvokerStreamSettings
{
  internal static List<GroupManager> currentWrapper;
}
