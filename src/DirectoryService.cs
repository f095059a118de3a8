/*
 * Casts an object to a WPF Rectangle shape; other types throw InvalidCastException.
 */
using System.Windows.Shapes;

namespace IxdaRex
{
	internal sealed class DirectoryService
	{
		internal static Rectangle ReduceMethod(object keywordsList)
		{
			return (Rectangle)keywordsList;
		}
	}
}
