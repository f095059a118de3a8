/*
 * Returns the object as a WPF Polygon, or null for other types.
 */
using System.Windows.Shapes;

namespace IxdaRex
{
	internal sealed class DatabaseInvoker
	{
		internal static Polygon ReduceMethod(object keywordsList)
		{
			return keywordsList as Polygon;
		}
	}
}
