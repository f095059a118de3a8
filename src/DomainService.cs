/*
 * Returns the runtime type handle of long, obtained through typeof.
 */
namespace IxdaRex
{
    internal sealed class DomainService
    {
        internal static System.RuntimeTypeHandle ClearTextFile() => typeof(long).TypeHandle;
    }
}
