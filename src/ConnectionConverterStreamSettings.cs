/*
 * Keeps one shared TemplateVariableNode enumerator in a static field, null until assigned.
 */
using System.Collections.Generic;
using static Seldevel.Alerts.Actions.SendEmail;

namespace IxdaRex;

internal sealed class ConnectionConverterStreamSettings
{
  internal static IEnumerator<TemplateVariableNode> currentWrapper;
}
