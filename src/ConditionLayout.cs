/*
 * Casts an object to Action<float>; null passes through, mismatched delegates throw.
 */
using System;

namespace IxdaRex
{
	internal sealed class ConditionLayout
	{
		internal static Action<float> ReduceMethod(object keywordsList)
		{
			return (Action<float>)keywordsList;
		}
	}
}
