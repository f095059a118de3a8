/*
 * Casts an object to Action<AssistantCollection>; null passes through, mismatches throw.
 */
using System;

namespace IxdaRex
{
	internal sealed class ConditionResolver
	{
		internal static Action<AssistantCollection> ReduceMethod(object keywordsList)
		{
			return (Action<AssistantCollection>)keywordsList;
		}
	}
}
