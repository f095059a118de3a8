/*
 * Returns the runtime type handle of IPAddress.
 */
namespace IxdaRex
{
    internal sealed class PaneManager
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(System.Net.IPAddress).TypeHandle;
        }
    }
}
