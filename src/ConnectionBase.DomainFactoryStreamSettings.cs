/*
 * Returns a Jint ObjectInstance typed as a JsValue, leaving the object itself unchanged.
 */
using Jint.Native;
using Jint.Native.Object;

namespace IxdaRex
{
    internal sealed class DomainFactoryStreamSettings
    {
        internal static JsValue ClearTextFile(ObjectInstance currentWrapper) => (JsValue)currentWrapper;
    }
}
