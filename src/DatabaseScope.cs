/*
 * Returns the object as a WPF UIElement, or null if it is not one.
 */
using System.Windows;

namespace IxdaRex
{
	internal sealed class DatabaseScope
	{
		internal static UIElement ReduceMethod(object keywordsList)
		{
			return keywordsList as UIElement;
		}
	}
}
