/*
 * Declares a delegate that receives a WPF ContextMenu and returns a bool.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    public delegate bool ActivatorScope(ContextMenu menu);
}
