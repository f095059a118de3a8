/*
 * Keeps one shared IList of SessionModel in a static field, null until assigned.
 */
using System.Collections.Generic;
using IxdaRex.WPF.SessionManagement;

namespace IxdaRex;

internal sealed class DirectoryStreamSettings
{
  internal static IList<SessionModel> currentWrapper;
}
