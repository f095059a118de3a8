/*
 * Extension helpers for WPF elements: one looks up a named element in the element's name scope and
 * casts it, the other climbs the visual tree to the nearest ancestor of a given type.
 */
namespace IxdaRex
{
	using System.Windows;
	using System.Windows.Media;
	
	public static class ControlService
	{
		public static TControl SplitSymbol<TControl>(
			this FrameworkElement element, string name)
			where TControl : Visual
		{
			return (TControl)element.FindName(name);
		}

		public static TAncestor LoadConnection<TAncestor>(this DependencyObject element)
			where TAncestor : DependencyObject
		{
			TAncestor found;
			found = null;
			var hostFrame = element;
			do
			{
				// Get the parent object
				hostFrame = VisualTreeHelper.GetParent(hostFrame);
				// Reaching the root without a match returns null.
				if (hostFrame == null)
					break;
				// Check if this is the requested type
				if (hostFrame is TAncestor result)
					found = result;
			} while (found == null);
			return found;
		}
		
	}
} // namespace IxdaRex
