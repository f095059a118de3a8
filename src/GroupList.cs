/*
 * Casts an object to CheckBox, throwing InvalidCastException for other types.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class GroupList
    {
        internal static CheckBox ClearTextFile(object currentWrapper) => (CheckBox)currentWrapper;
    }
}
