/*
 * Views an object as a DockingPaneScope, giving null instead of throwing for null or other types.
 */
using Seldevel.Common;
using Seldevel.ScriptedDOMPage;
using ActiproSoftware.Windows.Controls.Docking;

namespace IxdaRex
{
    sealed class MenuItemContext
    {
        internal static DockingPaneScope ReduceMethod (object keywordsList)
        {
            return keywordsList as DockingPaneScope;
        }
    }
}
