/*
 * Keeps one shared RemotableService value that every caller reads and writes.
 */
using Remoting;

namespace IxdaRex;

internal sealed class AssemblyType
{
  internal static RemotableService currentWrapper;
}
