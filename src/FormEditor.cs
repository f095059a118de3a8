/*
 * Generic searches over the WPF visual tree: the first descendant of a type, all descendants of a
 * type, a level-first search over FrameworkElement children, and the nearest ancestor of a type.
 * The element passed in is never a candidate itself.
 */
namespace IxdaRex
{
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Windows;
	using System.Windows.Media;

	public static class FormEditor
	{
		public static T GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
		{
			if (depObj == null)
				return null;
			
			var count = VisualTreeHelper.GetChildrenCount(depObj);
			for (var i = 0; i < count; i++)
			{
				var child = VisualTreeHelper.GetChild(depObj, i);
				// Depth-first: the first child's whole subtree is searched before the second child
				// is looked at.
				var result = (child as T) ?? GetChildOfType<T>(child);
				if (result != null)
					return result;
			}
			
			return null;
		}
		
		public static IEnumerable<T> SplitSymbol<T>(DependencyObject depObj) where T : DependencyObject
		{
			if (depObj != null)
			{
				var count = VisualTreeHelper.GetChildrenCount(depObj);
				
				for (var i = 0; i < count; i++)
				{
					var child = VisualTreeHelper.GetChild(depObj, i);
					// A match is yielded before its own descendants, and matching descendants of a
					// match are yielded too.
					if (child is T)
					{
						yield return (T)child;
					}
					
					foreach (var childOfChild in SplitSymbol<T>(child))
					{
						yield return childOfChild;
					}
				}
			}
		}
		
		public static T LoadConnection<T>(FrameworkElement element)
			where T : FrameworkElement
		{
			int count = VisualTreeHelper.GetChildrenCount(element);
			FrameworkElement[] feChildren = new FrameworkElement[count];
			
			// All direct children are checked before any grandchild; children that
			// GroupFactory.SplitSymbol maps to null stay null and are skipped in the second pass.
			for (int index = 0; index < count; index++)
			{
				FrameworkElement child = GroupFactory.SplitSymbol(
				 VisualTreeHelper.GetChild(element, index));
				feChildren[index] = child;
				if (child is T)
					return (T)(object)child;
			}
			
			for (int index = 0; index < count; index++)
			{
				if (feChildren[index] != null)
				{
					T childFound = LoadConnection<T>(feChildren[index]);
					if (childFound != null)
						return childFound;
				}
			}
			
			return null;
		}
		
		
		public static T RegisterIcon<T>(DependencyObject element)
			where T : DependencyObject
		{
			// Starts at the parent, so the element itself never matches; reaching the root returns
			// null.
			var parentObj = VisualTreeHelper.GetParent(element);
			if (parentObj == null) return null;
			if (parentObj is T good) return good;
			return RegisterIcon<T>(parentObj);
		}
	}
} // namespace IxdaRex
