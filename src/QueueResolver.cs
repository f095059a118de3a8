/*
 * Holds one static SizeChangedEventArgs, which is null until some code assigns it.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class QueueResolver
    {
        internal static SizeChangedEventArgs keywordsList;
    }
}
