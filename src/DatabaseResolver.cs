/*
 * Returns the object as a WPF Separator, or null for other types.
 */
using System.Windows.Controls;

namespace IxdaRex
{
	internal sealed class DatabaseResolver
	{
		internal static Separator ReduceMethod(object keywordsList)
		{
			return keywordsList as Separator;
		}
	}
}
