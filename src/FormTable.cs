/*
 * Casts an object to the docking TabbedMdiHost, raising InvalidCastException for other types while
 * passing null through unchanged.
 */
using ActiproSoftware.Windows.Controls.Docking;

namespace IxdaRex
{
    sealed class FormTable
    {
        internal static ActiproSoftware.Windows.Controls.Docking.TabbedMdiHost ReduceMethod (object keywordsList)
        {
            return (ActiproSoftware.Windows.Controls.Docking.TabbedMdiHost)keywordsList;
        }
    }
}
