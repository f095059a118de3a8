/*
 * Casts an object to a WPF Visual; other types throw InvalidCastException.
 */
using System.Windows.Media;

namespace IxdaRex
{
	internal sealed class DockingPaneLayout
	{
		internal static Visual ReduceMethod(object keywordsList)
		{
			return (Visual)keywordsList;
		}
	}
}
