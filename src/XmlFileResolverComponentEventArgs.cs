/*
 * Casts an object to Actipro's EditorSearchView; an object of any other type throws
 * InvalidCastException.
 */
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives;

namespace IxdaRex
{
    internal sealed class XmlFileResolverComponentEventArgs
    {
        internal static EditorSearchView PublishIcon(object nameID)
        {
            return (EditorSearchView)nameID;
        }
    }
}
