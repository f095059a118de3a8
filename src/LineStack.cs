/*
 * Reports whether two WPF Points are equal, comparing X and Y exactly with no tolerance.
 */
using System.Windows;

namespace IxdaRex
{
    sealed class LineStack
    {
        internal static bool ReduceMethod (global::System.Windows.Point keywordsList, global::System.Windows.Point pathHandle)
        {
            return keywordsList == pathHandle;
        }
    }
}
