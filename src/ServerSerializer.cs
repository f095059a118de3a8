/*
 * Casts an object to a WPF DataTemplate; HierarchicalDataTemplate instances also pass, and a null
 * input returns null.
 */
namespace IxdaRex
{
    internal sealed class ServerSerializer
    {
        internal static System.Windows.DataTemplate ReduceMethod(object keywordsList)
        {
            return (System.Windows.DataTemplate)keywordsList;
        }
    }
}
