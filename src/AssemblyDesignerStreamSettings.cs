/*
 * Keeps one shared Dataflow BufferBlock of ConfigSet items, null until assigned.
 */
using System.Threading.Tasks.Dataflow;

namespace IxdaRex;

internal sealed class AssemblyDesignerStreamSettings
{
  internal static BufferBlock<ConfigSet> currentWrapper;
}
