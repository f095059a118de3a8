/*
 * Supplies the runtime type handle of object[] and soft-casts objects to MethodInfo and to
 * SummaryWindowDetails.
 */
namespace IxdaRex
{
    internal sealed class MethodService
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            // The handle stays fixed for the process, and Type.GetTypeFromHandle turns it back
            // into the Type.
            return typeof(object[]).TypeHandle;
        }
    }
    internal sealed class OptionsContextDeviceStream
    {
        internal static System.Reflection.MethodInfo ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Reflection.MethodInfo;
        }
    }
    internal sealed class MethodSerializerDeviceStream
    {
        internal static Seldevel.ViewModel.SummaryWindowDetails ReduceMethod(object keywordsList)
        {
            return keywordsList as Seldevel.ViewModel.SummaryWindowDetails;
        }
    }
}
