/*
 * Casts an object to a WPF GridViewColumnHeader; other types throw InvalidCastException.
 */
using System.Windows.Controls;

namespace IxdaRex
{
	internal sealed class DirectoryScope
	{
		internal static GridViewColumnHeader ReduceMethod(object keywordsList)
		{
			return (GridViewColumnHeader)keywordsList;
		}
	}
}
