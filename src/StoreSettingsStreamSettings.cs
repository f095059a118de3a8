/*
 * Resets a caller's List<ISummaryItem> enumerator through ref to its default value, which no
 * longer refers to the list it came from.
 */
using System.Collections.Generic;
using Seldevel.Model;

namespace IxdaRex;

internal sealed class StoreSettingsStreamSettings
{
  internal static void ClearTextFile(ref List<ISummaryItem>.Enumerator currentWrapper)
  {
    currentWrapper = default(List<ISummaryItem>.Enumerator);
  }
}
