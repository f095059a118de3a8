/*
 * Casts an object to a primitives StatusBar, throwing InvalidCastException for other types.
 */
using System.Windows.Controls.Primitives;

namespace IxdaRex
{
    internal sealed class DiskSettings
    {
        internal static StatusBar ClearTextFile(object currentWrapper) => (StatusBar)currentWrapper;
    }
}
