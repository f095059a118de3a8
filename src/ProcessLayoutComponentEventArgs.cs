/*
 * Converts a Jint ObjectInstance to a JsValue through an explicit cast.
 */
using Jint.Native;
using Jint.Native.Object;

namespace IxdaRex
{
    internal sealed class ProcessLayoutComponentEventArgs
    {
        internal static JsValue PublishIcon(ObjectInstance nameID)
        {
            return (JsValue)nameID;
        }
    }
}
