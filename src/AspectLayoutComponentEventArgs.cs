/*
 * Casts an object to the Actipro PropertyGrid control; null stays null, other types throw.
 */
using ActiproSoftware.Windows.Controls.PropertyGrid;

namespace IxdaRex
{
    internal sealed class AspectLayoutComponentEventArgs
    {
        internal static PropertyGrid PublishIcon(object value)
        {
            return (PropertyGrid) value;
        }
    }
}
