/*
 * Casts an object to a WPF FrameworkElement; other types throw InvalidCastException.
 */
using System.Windows;

namespace IxdaRex
{
	internal sealed class DockingPaneTree
	{
		internal static FrameworkElement ReduceMethod(object keywordsList)
		{
			return (FrameworkElement)keywordsList;
		}
	}
}
