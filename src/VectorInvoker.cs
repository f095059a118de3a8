/*
 * Resets the caller's nullable int through ref to null, so HasValue becomes false.
 */
namespace IxdaRex;

internal sealed class VectorInvoker
{
  internal static void ClearTextFile(ref int? currentWrapper)
  {
    currentWrapper = default(int?);
  }
}
