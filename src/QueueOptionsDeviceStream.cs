/*
 * Holds one static WPF MenuItem, which is null until some code assigns it.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class QueueOptionsDeviceStream
    {
        internal static MenuItem keywordsList;
    }
}
