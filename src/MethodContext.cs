/*
 * Hard-casts an object to a docking DockSite; any other type throws InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class MethodContext
    {
        internal static ActiproSoftware.Windows.Controls.Docking.DockSite ReduceMethod(object keywordsList)
        {
            return (ActiproSoftware.Windows.Controls.Docking.DockSite)keywordsList;
        }
    }
}
