/*
 * Returns the runtime type handle of DriveService.
 */
namespace IxdaRex
{
    internal sealed class OptionsSite
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(DriveService).TypeHandle;
        }
    }
}
