/*
 * Pairs an untyped pointer with an int; the pointer field compiles only with unsafe code enabled.
 */
namespace IxdaRex
{
    public struct RegistryToken
    {
        public unsafe void* nameID;
        public int ale;
    }
}
