/*
 * Returns the object as IEditorDocument, or null if it does not implement it.
 */
using ActiproSoftware.Text;

namespace IxdaRex
{
    internal sealed class DatabaseEditorComponentEventArgs
    {
        internal static IEditorDocument PublishIcon(object value)
        {
            return value as IEditorDocument;
        }
    }
}
