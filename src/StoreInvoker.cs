/*
 * Casts an object to a WPF TabControl; a null input returns null, and other controls throw.
 */
namespace IxdaRex
{
    internal sealed class StoreInvoker
    {
        internal static System.Windows.Controls.TabControl ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.TabControl)keywordsList;
        }
    }
}
