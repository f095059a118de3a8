/*
 * Casts an object to a WPF Border; a null input returns null.
 */
namespace IxdaRex
{
    internal sealed class ProcessContext
    {
        internal static System.Windows.Controls.Border ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.Border)keywordsList;
        }
    }
}
