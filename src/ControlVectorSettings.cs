using Jint.Native;
using Jint.Native.Object;

namespace IxdaRex
{
    sealed class ControlVectorSettings
    {
        internal static JsValue SplitSymbol(ObjectInstance wrapperCount)
        {
            // Upcasts to the JsValue base type; the instance is returned as it is, not wrapped.
            return (JsValue)wrapperCount;
        }
    }
}
