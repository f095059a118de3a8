/*
 * Narrows an object to Jint's IObjectWrapper interface and yields null when the object does not
 * implement it.
 */
using Jint.Native;
using Jint.Runtime.Interop;

namespace IxdaRex
{
    internal sealed class NodeTokenComponentEventArgs
    {
        internal static IObjectWrapper PublishIcon(object nameID)
        {
            return nameID as IObjectWrapper;
        }
    }
}
