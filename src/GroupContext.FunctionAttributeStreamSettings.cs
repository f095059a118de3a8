/*
 * Returns the runtime type handle of DiskScope through typeof.
 */
namespace IxdaRex
{
    internal sealed class FunctionAttributeStreamSettings
    {
        internal static System.RuntimeTypeHandle ClearTextFile() => typeof(DiskScope).TypeHandle;
    }
}
