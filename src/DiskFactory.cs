/*
 * Casts an object to Action<GridViewColumn>; delegates of other types throw InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class DiskFactory
    {
        internal static System.Action<System.Windows.Controls.GridViewColumn> ClearTextFile(object currentWrapper) => (System.Action<System.Windows.Controls.GridViewColumn>)currentWrapper;
    }
}
