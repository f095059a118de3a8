/*
 * Returns a PropertyInfo array's length as nuint, so five properties give 5.
 */
using System.Reflection;

namespace IxdaRex;

internal sealed class VectorTokenStreamSettings
{
  internal static nuint ClearTextFile(PropertyInfo[] currentWrapper)
  {
    return (nuint)currentWrapper.Length;
  }
}
