/*
 * Pairs a raw unmanaged pointer with an int, so any access needs an unsafe context.
 */
namespace IxdaRex;

public struct AssemblyTable
{
  public unsafe void* currentWrapper;
  public int alf;
}
