/*
 * Joins two strings, so "ab" and "cd" give "abcd"; a null operand counts as empty.
 */
namespace IxdaRex;

internal sealed class StoreStack
{
  internal static string ClearTextFile(string currentWrapper, string handlerInitialized)
  {
    return currentWrapper + handlerInitialized;
  }
}
