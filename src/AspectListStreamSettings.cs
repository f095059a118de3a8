/*
 * Keeps one shared sequence of SmtpAttachment items in a static field, null until assigned.
 */
using System.Collections.Generic;
using Seldevel.Alerts;

namespace IxdaRex;

internal sealed class AspectListStreamSettings
{
  internal static IEnumerable<SmtpAttachment> currentWrapper;
}
