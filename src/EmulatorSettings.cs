/*
 * Casts an object to TabControl, throwing InvalidCastException for other types.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class EmulatorSettings
    {
        internal static TabControl ClearTextFile(object currentWrapper) => (TabControl)currentWrapper;
    }
}
