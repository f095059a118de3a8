/*
 * Returns a float array's length as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
	internal sealed class DockingPaneStack
	{
		internal static nuint ReduceMethod(float[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
