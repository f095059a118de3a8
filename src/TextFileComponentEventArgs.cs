/*
 * Casts an object to ContextSerializer; an object of any other type throws InvalidCastException.
 */
using ActiproSoftware.Windows.Controls.SyntaxEditor.Implementation;

namespace IxdaRex
{
    internal sealed class TextFileComponentEventArgs
    {
        internal static ContextSerializer PublishIcon(object nameID)
        {
            return (ContextSerializer)nameID;
        }
    }
}
