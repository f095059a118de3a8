/*
 * Returns a ConditionAttribute array's length as nuint; a null array throws.
 */
using System;

namespace IxdaRex
{
	internal sealed class ConfigEventArgs
	{
		internal static nuint ReduceMethod(ConditionAttribute[] keywordsList)
		{
			return (nuint)keywordsList.Length;
		}
	}
}
