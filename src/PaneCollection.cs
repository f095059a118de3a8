/*
 * Hard-casts an object to a grid ColumnDefinition; other types throw InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class PaneCollection
    {
        internal static System.Windows.Controls.ColumnDefinition ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.ColumnDefinition)keywordsList;
        }
    }
}
