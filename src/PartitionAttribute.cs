/*
 * Hard-casts an object to a WPF ProgressBar; null passes through unchanged.
 */
namespace IxdaRex
{
    internal sealed class PartitionAttribute
    {
        internal static System.Windows.Controls.ProgressBar ReduceMethod(object keywordsList)
        {
            return (System.Windows.Controls.ProgressBar)keywordsList;
        }
    }
}
