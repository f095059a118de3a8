/*
 * Converts StringValues to string: no values give null, one gives it, and several give a
 * comma-joined string such as "a,b".
 */
using Microsoft.Extensions.Primitives;

namespace IxdaRex;

internal sealed class XmlFileResolver
{
  internal static string ClearTextFile(StringValues currentWrapper)
  {
    return (string)currentWrapper;
  }
}
