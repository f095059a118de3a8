/*
 * Casts an object to a WPF ImageSource; bitmap and drawing images pass, and a null input returns
 * null.
 */
using System.Windows.Media;

namespace IxdaRex
{
    internal sealed class SolutionQueue
    {
        internal static System.Windows.Media.ImageSource ReduceMethod(object keywordsList)
        {
            return (ImageSource)keywordsList;
        }
    }
}
