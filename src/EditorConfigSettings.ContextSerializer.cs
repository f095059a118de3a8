/*
 * Overwrites the caller's DiskTable variable with its default value through the ref parameter.
 */
namespace IxdaRex
{
    internal sealed class ContextSerializer
    {
        internal static void ClearTextFile(ref DiskTable currentWrapper) => currentWrapper = default(DiskTable);
    }
}
