/*
 * Returns a FieldInfo array's length as nuint, so three fields give 3.
 */
using System.Reflection;

namespace IxdaRex;

internal sealed class SymbolFactoryStreamSettings
{
  internal static nuint ClearTextFile(FieldInfo[] currentWrapper)
  {
    return (nuint)currentWrapper.Length;
  }
}
