/*
 * Allocates a Jint JsValue array of the given length with every slot set to null.
 */
using Jint.Native;
using ActiproSoftware.Windows.Media.Imaging;

namespace IxdaRex
{
    internal sealed class TreeNodeManagerComponentEventArgs
    {
        internal static JsValue[] PublishIcon(int nameID)
        {
            return new JsValue[nameID];
        }
    }
}
