/*
 * Casts an object to an Action taking string and bool; another type throws.
 */
using System;

namespace IxdaRex;

internal sealed class XmlFileConverter
{
  internal static Action<string, bool> ClearTextFile(object currentWrapper)
  {
    return (Action<string, bool>)currentWrapper;
  }
}
