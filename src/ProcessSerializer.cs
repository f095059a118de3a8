/*
 * Casts an object to a WPF ListBox; a null input returns null.
 */
namespace IxdaRex
{
    internal sealed class ProcessSerializer
    {
        internal static System.Windows.Controls.ListBox ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.ListBox)keywordsList;
        }
    }
}
