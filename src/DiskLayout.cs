/*
 * Uint-backed constants; the last member equals uint.MaxValue, with all bits set.
 */
namespace IxdaRex;

internal enum DiskLayout : uint
{
  currentWrapper = 128u,
  handlerInitialized = 192u,
  userDataInitialized = 0u,
  node = 258u,
  namesInstance = 4294967295u,
}
