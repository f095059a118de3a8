/*
 * Casts an object to the docking SplitContainer, raising InvalidCastException for any other type
 * and passing null through.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    sealed class EditorConverter
    {
        internal static ActiproSoftware.Windows.Controls.Docking.SplitContainer ReduceMethod (object keywordsList)
        {
            return (ActiproSoftware.Windows.Controls.Docking.SplitContainer)keywordsList;
        }
    }
}
