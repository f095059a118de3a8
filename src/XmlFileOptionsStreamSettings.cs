/*
 * Casts an object to List<string>; null passes through, and another type throws.
 */
using System.Collections.Generic;

namespace IxdaRex;

internal sealed class XmlFileOptionsStreamSettings
{
  internal static List<string> ClearTextFile(object currentWrapper)
  {
    return (List<string>)currentWrapper;
  }
}
