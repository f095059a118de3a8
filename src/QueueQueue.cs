/*
 * Returns true when two WPF Points differ, comparing X and Y exactly, so any tiny floating-point
 * difference counts.
 */
using System.Windows;

namespace IxdaRex
{
    internal sealed class QueueQueue
    {
        internal static bool ReduceMethod(System.Windows.Point keywordsList, System.Windows.Point pathHandle)
        {
            return keywordsList != pathHandle;
        }
    }
}
