using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    sealed class MemoryTree
    {
        /// <summary>Hidden string: an opaque token of its own for each number.</summary>
        internal static string SplitSymbol(int id) { return "m" + id.ToString(System.Globalization.CultureInfo.InvariantCulture); }

        internal static System.Windows.Controls.Separator ReduceMethod (object keywordsList)
        {
            // Direct cast: InvalidCastException when the object is not a Separator.
            return (System.Windows.Controls.Separator)keywordsList;
        }
    }
}
