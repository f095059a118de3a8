/*
 * Casts any object to ToolboxTree, throwing InvalidCastException when the runtime type does not
 * match.
 */
using System.Windows;
using System.Windows.Controls;

#pragma warning disable 649
#pragma warning disable 169

namespace IxdaRex {
    internal sealed class ComponentManager {
        internal static ToolboxTree DetachControl(object target) {
            return (ToolboxTree)target;
        }
    }
}
