/*
 * Casts an object to the syntax editor's EditorSearchView from the Actipro primitives namespace,
 * and throws when it does not match.
 */
using ActiproSoftware.Windows.Controls.SyntaxEditor.Primitives;

namespace IxdaRex
{
    internal sealed class ReferenceDeviceStream
    {
        internal static EditorSearchView ReduceMethod(object keywordsList)
        {
            return (EditorSearchView)keywordsList;
        }
    }
}
