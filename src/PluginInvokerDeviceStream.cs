/*
 * Soft-casts a value to Jint's IObjectWrapper, giving null when it does not implement it.
 */
namespace IxdaRex
{
    internal sealed class PluginInvokerDeviceStream
    {
        internal static Jint.Runtime.Interop.IObjectWrapper ReduceMethod(object keywordsList)
        {
            return keywordsList as Jint.Runtime.Interop.IObjectWrapper;
        }
    }
}
