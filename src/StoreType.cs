/*
 * Casts an object to ClientAlertActionTestedDelegate; null passes through, and another type throws
 * InvalidCastException.
 */
using Seldevel.Alerts;

namespace IxdaRex;

internal sealed class StoreType
{
  internal static ClientAlertActionTestedDelegate ClearTextFile(object currentWrapper)
  {
    return (ClientAlertActionTestedDelegate)currentWrapper;
  }
}
