/*
 * Returns the runtime type handle of ConstructClass through typeof.
 */
namespace IxdaRex
{
    internal sealed class GroupStreamSettings
    {
        internal static System.RuntimeTypeHandle ClearTextFile() => typeof(Remoting.ConstructClass).TypeHandle;
    }
}
