/*
 * Returns the runtime type handle of AssemblyService.
 */
namespace IxdaRex
{
    internal sealed class NetworkContext
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(AssemblyService).TypeHandle;
        }
    }
}
