/*
 * Casts an object to a WPF StatusBar from Controls.Primitives; a null input returns null, and
 * other types throw.
 */
namespace IxdaRex
{
    internal sealed class QueueTable
    {
        internal static System.Windows.Controls.Primitives.StatusBar ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.Primitives.StatusBar)keywordsList;
        }
    }
}
