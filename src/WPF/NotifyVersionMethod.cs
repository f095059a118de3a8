/*
 * Normal is 0 and the default; NextVersion is -1 and Never is -2.
 */
using System.Windows.Controls;

namespace IxdaRex.WPF
{
    public enum NotifyVersionMethod
    {
        Normal,
        NextVersion = -1,
        Never = -2
    }
}
