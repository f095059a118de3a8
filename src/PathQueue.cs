/*
 * Hard-casts an object to a WPF Style, throwing on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class PathQueue
    {
        internal static System.Windows.Style ReduceMethod(object keywordsList)
        {
            return (System.Windows.Style)keywordsList;
        }
    }
}
