/*
 * Converts an object to Actipro's IEditorDocument with as, so any non-document object gives null.
 */
namespace IxdaRex
{
    internal sealed class ServerSiteDeviceStream
    {
        internal static ActiproSoftware.Text.IEditorDocument ReduceMethod(object keywordsList)
        {
            return keywordsList as ActiproSoftware.Text.IEditorDocument;
        }
    }
}
