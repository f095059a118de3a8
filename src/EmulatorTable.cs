/*
 * Casts an object to Button with as, yielding null for other types.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class EmulatorTable
    {
        internal static Button ClearTextFile(object currentWrapper) => currentWrapper as Button;
    }
}
