using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    sealed class MemoryTree
    {
        internal static System.Windows.Controls.Separator ReduceMethod (object keywordsList)
        {
            // Direct cast: InvalidCastException when the object is not a Separator.
            return (System.Windows.Controls.Separator)keywordsList;
        }
    }
}
