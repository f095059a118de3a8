/*
 * Keeps one shared SessionModel enumerator in a static field, null until assigned.
 */
using System.Collections.Generic;
using IxdaRex.WPF.SessionManagement;

namespace IxdaRex;

internal sealed class ConfigInvokerStreamSettings
{
  internal static IEnumerator<SessionModel> currentWrapper;
}
