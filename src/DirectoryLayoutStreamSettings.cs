/*
 * Keeps one shared enumerator of string groupings keyed by string, null until assigned.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxdaRex;

internal sealed class DirectoryLayoutStreamSettings
{
  internal static IEnumerator<IGrouping<string, string>> currentWrapper;
}
