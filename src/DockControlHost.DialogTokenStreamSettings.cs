/*
 * Casts an object to MemoryQueue, throwing InvalidCastException when it is another type.
 */
namespace IxdaRex
{
    internal sealed class DialogTokenStreamSettings
    {
        internal static MemoryQueue ClearTextFile(object currentWrapper) => (MemoryQueue)currentWrapper;
    }
}
