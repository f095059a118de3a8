/*
 * Casts an object to a WPF RadioButton; a null input returns null, and other types throw.
 */
namespace IxdaRex
{
    internal sealed class ProcessType
    {
        internal static System.Windows.Controls.RadioButton ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.RadioButton)keywordsList;
        }
    }
}
