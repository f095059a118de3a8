/*
 * Converts an object to ServiceNotFoundException with as, giving null on any mismatch.
 */
using Remoting;

namespace IxdaRex;

internal sealed class StreamDictionary
{
  internal static ServiceNotFoundException ClearTextFile(object currentWrapper)
  {
    return currentWrapper as ServiceNotFoundException;
  }
}
