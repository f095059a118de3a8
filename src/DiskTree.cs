/*
 * Casts an object to a WPF Canvas; other types throw InvalidCastException.
 */
using System.Windows.Controls;

namespace IxdaRex
{
	internal sealed class DiskTree
	{
		internal static Canvas ReduceMethod(object keywordsList)
		{
			return (Canvas)keywordsList;
		}
	}
}
