/*
 * Converts an object to ExpandoObject with as, giving null on any mismatch.
 */
using System.Dynamic;

namespace IxdaRex;

internal sealed class VectorTree
{
  internal static ExpandoObject ClearTextFile(object currentWrapper)
  {
    return currentWrapper as ExpandoObject;
  }
}
