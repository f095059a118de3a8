/*
 * Returns the object as a WPF DependencyObject, or null otherwise.
 */
using System.Windows;

namespace IxdaRex
{
	internal sealed class DockingPaneAttributeDeviceStream
	{
		internal static DependencyObject ReduceMethod(object keywordsList)
		{
			return keywordsList as DependencyObject;
		}
	}
}
