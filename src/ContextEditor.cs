/*
 * Casts an object to Action<ConditionAttribute>; null passes through, mismatches throw.
 */
using System;

namespace IxdaRex
{
	internal sealed class ContextEditor
	{
		internal static Action<ConditionAttribute> ReduceMethod(object keywordsList)
		{
			return (Action<ConditionAttribute>)keywordsList;
		}
	}
}
