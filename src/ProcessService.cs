/*
 * Casts an object to a WPF WrapPanel; a null input returns null, and other types throw.
 */
namespace IxdaRex
{
    internal sealed class ProcessService
    {
        internal static System.Windows.Controls.WrapPanel ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.WrapPanel)keywordsList;
        }
    }
}
