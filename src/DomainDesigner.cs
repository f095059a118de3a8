/*
 * Casts an object to MemoryQueue with as, so a mismatch returns null.
 */
namespace IxdaRex
{
    internal sealed class DomainDesigner
    {
        internal static MemoryQueue ClearTextFile(object currentWrapper) => currentWrapper as MemoryQueue;
    }
}
