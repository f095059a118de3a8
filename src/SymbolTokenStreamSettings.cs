/*
 * Resets the caller's TaskAwaiter over an ILookup of string to string in place through ref to its
 * default value.
 */
using System.Linq;
using System.Runtime.CompilerServices;

namespace IxdaRex;

internal sealed class SymbolTokenStreamSettings
{
  internal static void ClearTextFile(ref TaskAwaiter<ILookup<string, string>> currentWrapper)
  {
    currentWrapper = default(TaskAwaiter<ILookup<string, string>>);
  }
}
