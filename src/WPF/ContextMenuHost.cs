/*
 * Declares a callback that takes a context menu and returns a boolean.
 */
using System.Windows;
using System.Windows.Controls;


namespace IxdaRex.WPF
{
	public delegate bool QueueManager(ContextMenu menu);
}
