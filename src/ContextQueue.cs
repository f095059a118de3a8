/*
 * Contract with one parameterless method that returns an IList of MemoryAttribute.
 */
using System.Collections.Generic;

namespace IxdaRex;

public interface ContextQueue
{
  IList<MemoryAttribute> ClearTextFile();
}
