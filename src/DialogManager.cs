/*
 * Returns a char array's length as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
	internal sealed class DialogManager
	{
		internal static nuint ReduceMethod(char[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
