/*
 * Casts an object to a WPF TabItem; a null input returns null, and other types throw.
 */
namespace IxdaRex
{
    internal sealed class StubQueue
    {
        internal static System.Windows.Controls.TabItem ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.TabItem)keywordsList;
        }
    }
}
