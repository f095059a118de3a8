/*
 * Casts an object to a WPF Label; a null input returns null, and other controls throw.
 */
namespace IxdaRex
{
    internal sealed class SolutionCollection
    {
        internal static System.Windows.Controls.Label ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.Label)keywordsList;
        }
    }
}
