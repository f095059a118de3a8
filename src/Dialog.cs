/*
 * Returns an object array's length as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
	internal sealed class Dialog
	{
		internal static nuint ReduceMethod(object[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
