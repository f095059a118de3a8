/*
 * Returns the runtime type handle of VectorContext.
 */
namespace IxdaRex
{
    internal sealed class OptionsInvokerDeviceStream
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(VectorContext).TypeHandle;
        }
    }
}
